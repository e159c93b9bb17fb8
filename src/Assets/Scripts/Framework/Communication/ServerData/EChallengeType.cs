using ObreVik;
using System;

/// <summary>
/// Has to be a serializable enum, as we don't communicate via strings.
/// </summary>
public enum EChallengeType
{
    [ChallengeType(typeof(ChallengeRandomFlow))]
    Random, Random2,

    [ChallengeType(typeof(ChallengeFriendFlow))]
    Friend, Friend2
};

public static class EChallengeTypeExtension
{
    public static Type GetChallengeFlowType(this EChallengeType aExtendedInstance)
    {
        ChallengeTypeAttribute attribute = aExtendedInstance.GetAttribute<ChallengeTypeAttribute>();

        return attribute.ChallengeFlowType;
    }
}
