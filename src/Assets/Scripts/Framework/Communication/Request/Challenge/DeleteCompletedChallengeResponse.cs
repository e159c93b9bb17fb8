/*
 * Reply type that declares no fields beyond those it inherits from AbstractResponse.
 */
using FullSerializer;

public class DeleteCompletedChallengeResponse : AbstractResponse
{
}
