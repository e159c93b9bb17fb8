/*
 * Maps an EChallengeType value to the flow Type named by its ChallengeTypeAttribute.
 */
using ObreVik;
using System;

public static class EChallengeTypeExtension
{
    public static Type GetChallengeFlowType(this EChallengeType aExtendedInstance)
    {
        ChallengeTypeAttribute attribute = aExtendedInstance.GetAttribute<ChallengeTypeAttribute>();

        return attribute.ChallengeFlowType;
    }
}
