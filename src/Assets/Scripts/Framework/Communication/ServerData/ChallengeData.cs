/*
 * Holds one challenge as the server sends it, with each field under its JSON key. Two extension
 * helpers work on it: one tests whether a user id belongs to the sender, and the other marks the
 * entry finished locally.
 */
using FullSerializer;
using System;
using BelmeZa;

public class ChallengeEntry : AbstractServerData
{
    [fsProperty("challengeId")]
    public readonly int ChallengeId;

    /// <summary>
    /// GetChallengeFlowType reads this value's ChallengeTypeAttribute to find the flow class for
    /// the challenge.
    /// </summary>
    [fsProperty("challengeType")]
    public readonly EChallengeType ChallengeType;

    [fsProperty("senderFirstName")] 
    public string SenderFirstName;

    [fsProperty("senderLastName")]
    public string SenderLastName;

    [fsProperty("senderFacebookId")]
    public readonly string SenderFacebookId;

    [fsProperty("senderId")]
    public readonly long SenderId;

    [fsProperty("receiverFirstName")]
    public string ReceiverFirstName;

    [fsProperty("receiverLastName")]
    public string ReceiverLastName;

    [fsProperty("receiverFacebookId")]
    public readonly string ReceiverFacebookId;

    [fsProperty("receiverId")]
    public readonly long ReceiverId;

    [fsProperty("timeoutDate")]
    public DateTime TimeoutDate;

    [fsProperty("completionDate")]
    public DateTime CompletionDate;

    [fsProperty("senderScore")]
    public readonly int SenderScore;

    [fsProperty("receiverScore")]
    public readonly int ReceiverScore;

    [fsProperty("senderClaimedReward")]
    public bool SenderClaimedReward;

    [fsProperty("seed")]
    public readonly int Seed;

    [fsProperty("xp")]
    public int OpponentExperience;
}

public static class ChallengeEntryExtensions
{
    /// <summary>
    /// Compares only against SenderId: id 42 with SenderId 42 gives true, while a receiver's id
    /// gives false, so false alone does not show that the user is the receiver.
    /// </summary>
    public static bool IsUserSender(this ChallengeEntry aExtendedInstance, long aUserUniqueId)
    {
        return aUserUniqueId == aExtendedInstance.SenderId;
    }

    /// <summary>
    /// Edits the entry in place: TimeoutDate becomes zero ticks, the same value as
    /// DateTime.MinValue, and CompletionDate takes the current server time from TimeModule.
    /// </summary>
    public static void Complete(this ChallengeEntry aExtendedInstance)
    {
        aExtendedInstance.TimeoutDate = new DateTime(0);
        aExtendedInstance.CompletionDate = MonoSingleton<TimeModule>.Instance.ServerTime;
    }
}
