/*
 * Reply holding a single int under the key stage; the field is readonly, so other code cannot
 * reassign it.
 */
using FullSerializer;

public class DynamicStageResponse : AbstractResponse
{
    [fsProperty("stage")]
    public readonly int stage;
}
