using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Random challenges through the game's challenge flow, against the server stand-in's computer-held players.
public class RandomChallengeTests : IDisposable
{
	/// <summary>
	/// Field initializers run before the constructor body, so the server is already started when
	/// BootLobby runs.
	/// </summary>
	private readonly GameServer.GameServerHost mServer = Engine.StartServer();
	/// <summary>
	/// Filled by BootLobby; Dispose destroys each entry.
	/// </summary>
	private readonly List<GameObject> mObjects = new List<GameObject>();

	public RandomChallengeTests()
	{
		MainMenuTests.BootLobby(mObjects);
	}

	public void Dispose()
	{
		foreach (GameObject go in mObjects) UnityEngine.Object.Destroy(go);
		// Object.Destroy only takes effect at the end of a frame, so frames pass before the server
		// goes away.
		Engine.Frames(2);
		mServer.Dispose();
	}

	// Three random challenges in a row (the profile read again after each, as the lobby does) each find an opponent
	// on the server, who answers the challenge sent.
	[Fact]
	public void RandomChallengesInARowEachFindAnOpponent()
	{
		MainMenuTests.SignIn("rio@example.com");
		for (int i = 0; i < 3; i++)
		{
			EProfileErrorCode? profile = null;
			// The handler is kept in a variable so it can be removed after the round; without
			// that, each round would leave another handler on the module's event.
			Action<EProfileErrorCode> onProfile = aCode => profile = aCode;
			ProfileModule.Instance.OnUserProfileFetched += onProfile;
			ProfileModule.Instance.FetchUserProfile();
			Engine.RunUntil(() => profile != null);
			ProfileModule.Instance.OnUserProfileFetched -= onProfile;

			EChallengeErrorCode? ready = null, sent = null;
			Action<EChallengeErrorCode> onReady = aCode => ready = aCode, onSent = aCode => sent = aCode;
			ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += onReady;
			ChallengeModule.Instance.ChallengeFlowController.CreateRandomChallenge();
			Engine.RunUntil(() => ready != null);
			ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady -= onReady;
			Assert.Equal(EChallengeErrorCode.Success, ready);

			AbstractChallenge challenge = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge;
			// The scores are 12000, 12001 and 12002 over the three rounds, so each sent challenge
			// carries a distinct score.
			challenge.UpdateUserScore(12000 + i);
			ChallengeModule.Instance.OnChallengeSent += onSent;
			ChallengeModule.Instance.SendChallenge(challenge);
			Engine.RunUntil(() => sent != null);
			ChallengeModule.Instance.OnChallengeSent -= onSent;
			Assert.Equal(EChallengeErrorCode.Success, sent);
		}

		EChallengeErrorCode? fetched = null;
		ChallengeModule.Instance.OnUserChallengesFetched += aCode => fetched = aCode;
		ChallengeModule.Instance.FetchUserChallenges();
		Engine.RunUntil(() => fetched != null);
		// Only the challenges this user sent are counted; a nonzero ReceiverScore shows the
		// opponent played back.
		List<ChallengeEntry> sentList = ChallengeModule.Instance.ChallengeEntryList.Where(x => x.SenderId == AuthenticationModule.Instance.UserDatabaseId).ToList();
		Assert.Equal(3, sentList.Count);
		Assert.All(sentList, x => Assert.NotEqual(0, x.ReceiverScore));
	}
}
