/*
 * Reply to ForfeitChallengeRequest that declares no fields beyond AbstractResponse's.
 */
using FullSerializer;

public class ForfeitChallengeResponse : AbstractResponse
{
}
