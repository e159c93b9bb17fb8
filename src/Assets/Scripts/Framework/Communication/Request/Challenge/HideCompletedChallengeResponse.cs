/*
 * Reply type with no fields beyond AbstractResponse's; the ChallengeDelete request also uses it.
 */
using FullSerializer;

public class HideCompletedChallengeResponse : AbstractResponse
{
}
