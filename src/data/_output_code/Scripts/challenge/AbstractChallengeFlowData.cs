/// <summary>
/// Common base for the data objects passed to challenge flow constructors.
/// </summary>
public abstract class AbstractChallengeFlowData
{
    protected AbstractChallengeFlowData(){}
}
