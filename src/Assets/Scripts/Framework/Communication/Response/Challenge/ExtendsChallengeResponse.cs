/*
 * Reply to ExtendsChallengeRequest that declares no fields beyond AbstractResponse's.
 */
using FullSerializer;

public class ExtendsChallengeResponse : AbstractResponse
{
}
