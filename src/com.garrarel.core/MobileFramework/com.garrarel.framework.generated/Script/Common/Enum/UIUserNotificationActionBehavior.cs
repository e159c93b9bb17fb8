/// <summary>
/// Notification action behavior: default at 0, text input at 1.
/// </summary>
public enum UIUserNotificationActionBehavior
{
    UIUserNotificationActionBehaviorDefault,
    UIUserNotificationActionBehaviorTextInput
}
