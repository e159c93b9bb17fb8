/*
 * Reply to both result requests, giving the experience gained and ringos won as ints.
 */
using FullSerializer;

public class ChallengeResultResponse : AbstractResponse
{
    [fsProperty("gainedXP")]
    public int GainedXP;
    
    [fsProperty("ringosWon")]
    public int RingosWon;
}
