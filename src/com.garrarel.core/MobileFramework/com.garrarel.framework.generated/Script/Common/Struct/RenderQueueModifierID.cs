/// <summary>
/// In charge of container all the possible modifier ID.
/// </summary>
public enum RenderQueueModifierID
{
    /// <summary>
    /// FRONT is zero and is the default value. BACK is 1.
    /// </summary>
    FRONT,

    BACK,
}
