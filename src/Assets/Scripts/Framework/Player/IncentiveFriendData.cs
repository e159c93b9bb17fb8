/*
 * Holds one Facebook id read from the JSON key facebookId.
 */
using FullSerializer;


public class IncentiveFriendData
{
    [fsProperty("facebookId")]
    public readonly string facebookId;
}
