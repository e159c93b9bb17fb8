/// <summary>
/// Flow data for random challenges, carrying an optional specific user id.
/// </summary>
public class RandomChallengeFlowData : AbstractChallengeFlowData
{
    public long SpecificUserId;
}
