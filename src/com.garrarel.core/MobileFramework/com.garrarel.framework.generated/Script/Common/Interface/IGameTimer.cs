/// <summary>
/// Running timer whose remaining time long durations adjust, readable in milliseconds or seconds.
/// </summary>
public interface IGameTimer
{
    bool IsRunning { get; }

    void AddTime(long aDuration);
    void RemoveTime(long aDuration);
    long RemainingMilliseconds { get; }
    float RemainingSeconds { get; }
}
