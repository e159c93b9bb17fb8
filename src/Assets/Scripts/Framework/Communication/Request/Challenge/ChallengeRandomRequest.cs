/*
 * Builds the POST body for a challenge against a random opponent, answered by
 * ChallengeRandomResponse. It carries the opponent's long id, the sender's score, a seed and
 * per-stat counts.
 */
using System.Collections.Generic;
using FullSerializer;

public class ChallengeRandomRequest : AbstractPostRequest
{
    [fsProperty("opponentId")]
    public long OpponentId;

    [fsProperty("senderScore")]
    public int SenderScore;

    [fsProperty("seed")]
    public int Seed;

    [fsProperty("gameStats")]
    public Dictionary<string, int> GameStats;

    public ChallengeRandomRequest()
    {
        mResourceURL = EResourceURL.ChallengeRandom;
        
        mResponseType = typeof(ChallengeRandomResponse);
    }
}
