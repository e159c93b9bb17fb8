/// <summary>
/// Notification action context: default at 0, minimal at 1.
/// </summary>
public enum UIUserNotificationActionContext
{
    UIUserNotificationActionContextDefault,
    UIUserNotificationActionContextMinimal
}
