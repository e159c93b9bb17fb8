/// <summary>
/// Notification activation mode: foreground at 0, background at 1.
/// </summary>
public enum UIUserNotificationActivationMode
{
    UIUserNotificationActivationModeForeground,
    UIUserNotificationActivationModeBackground
}
