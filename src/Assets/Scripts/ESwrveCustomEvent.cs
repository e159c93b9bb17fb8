/// <summary>
/// String names for custom events, held as static readonly fields on a class with no other members.
/// Callers refer to the field names, so each string can be changed in one place.
/// </summary>
public class ESwrveCustomEvent
{
    public static readonly string MAIN_MENU_ENTERED = "main_menu";
    public static readonly string FRIEND_CHALLENGE_SELECTED = "direct_challenge";
    public static readonly string RANDOM_CHALLENGE_SELECTED = "random_challenge";
    public static readonly string CHALLENGE_WON = "challenge_win";
    public static readonly string CHALLENGE_LOST = "challenge_lose";
    public static readonly string CHALLENGE_RETRIED = "challenge_retry";
    public static readonly string RESPONDED_CHALLENGES = "responded_challenges";
    public static readonly string FORFEIT_CHALLENGE = "forfeit_challenge";
    public static readonly string PUSH_NOTIFICATION_PERMISSION = "push_notification_permission";
    public static readonly string CROSS_PROMO = "cross_promo";
}
