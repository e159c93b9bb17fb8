/*
 * Reply that wraps the ChallengeEntry list returned for GetUserChallengesRequest.
 */
using System.Collections.Generic;
using FullSerializer;

public class GetUserChallengesResponse : AbstractResponse
{
    [fsProperty("challengeList")]
    public List<ChallengeEntry> ChallengeList;
}
