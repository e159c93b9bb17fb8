using System;

/// <summary>
/// Specifies the challenge flow implementation for the given challenge type.
/// </summary>
public class ChallengeTypeAttribute : Attribute
{
    /// <summary>
    /// Read by GetChallengeFlowType for the enum value this attribute decorates.
    /// </summary>
    public readonly Type ChallengeFlowType;

    public ChallengeTypeAttribute(Type aChallengeFlowType)
    {
        ChallengeFlowType = aChallengeFlowType;
    }
}
