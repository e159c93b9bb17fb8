using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using UnityEngine;
using Xunit;

// The friend picker: its model (FriendSelectionSlideInModel) over FriendModule's friends, and the slide-in in the
// friend challenge's flow.
public class FriendSelectionTests
{
	[Fact]
	public void SortsTogglesAndFiltersTheFriends()
	{
		var friends = new GameObject("FriendModule").AddComponent<FriendModule>();
		Engine.Frames(1);
		// The second argument is the id GetRandomFriendById reads below: Anna is 1, Bert 2, carla
		// 3.
		friends.AddRandomPlayerToFriendList("carla.h@mail.com", 3, 0);
		friends.AddRandomPlayerToFriendList("Anna", 1, 0);
		friends.AddRandomPlayerToFriendList("Bert", 2, 0);
		friends.GetRandomFriendById("1").LastAuthentication = new DateTime(2020, 1, 3);
		friends.GetRandomFriendById("2").LastAuthentication = new DateTime(2020, 1, 1);
		friends.GetRandomFriendById("3").LastAuthentication = new DateTime(2020, 1, 2);

		var model = new FriendSelectionSlideInModel();
		model.Initialize();
		Func<string> names = () => string.Join(",", model.FilteredFriendList.Select(p => p.FullName));
		// By name, ascending; an e-mail keeps the part before the first '.' or '@'.
		Assert.Equal("Anna,Bert,carla", names());
		// The list already starts ascending by name, so the first press turns it to descending.
		model.SortFriendsByName();
		Assert.Equal("carla,Bert,Anna", names());
		// By date starts with the latest; pressing again turns the order, and the order is kept per key.
		model.SortFriendsByDate();
		// Latest first: Anna (Jan 3), carla (Jan 2), Bert (Jan 1).
		Assert.Equal("Anna,carla,Bert", names());
		model.SortFriendsByDate();
		Assert.True(model.IsAscendingOrder);
		model.SortFriendsByName();
		Assert.Equal("carla,Bert,Anna", names());
		model.SortFriendsByDate();
		// Back on date, the ascending order set before is kept: Bert (Jan 1), carla (Jan 2), Anna
		// (Jan 3).
		Assert.Equal("Bert,carla,Anna", names());

		// Only Bert holds "er", so the filter ignores case.
		model.FilterFriendsByString("ER");
		Assert.Equal("Bert", names());
		Assert.True(model.IsScrollListCountChanged);

		UnityEngine.Object.Destroy(friends.gameObject);
		Engine.Frames(1);
	}

	// The lobby's friend challenge, on the game's managers and the server stand-in: the slide-in lists the Facebook
	// friends who play; the one picked gets the challenge once its match is played.
	[Fact]
	public void FriendChallengeGoesToTheFacebookFriendPicked()
	{
		List<GameObject> objects = new List<GameObject>();
		GameServer.GameServerHost server = Engine.StartServer();
		try
		{
			MainMenuTests.BootLobby(objects);
			SendsAFriendChallenge();
		}
		finally
		{
			// SignInWithFacebook leaves the variable set; it is cleared here even on failure so
			// later tests in this process do not sign in as Ada.
			Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", null);
			foreach (GameObject go in objects) UnityEngine.Object.Destroy(go);
			// Destroy takes effect at the frame's end; the frames let it run before the server
			// goes.
			Engine.Frames(2);
			server.Dispose();
		}
	}

	private static void SendsAFriendChallenge()
	{
		// Ada signs in with Facebook; Gus, her Facebook friend, plays the game too.
		LeaderboardTests.SignInWithFacebook("{\"id\": \"10001\", \"first_name\": \"Ada\", \"last_name\": \"Lovelace\", \"friends\": [{\"id\": \"10002\", \"first_name\": \"Gus\", \"last_name\": \"Friend\"}]}");
		EFriendErrorCode? friends = null;
		// Subscribed before the fetch so an answer raised during the call is not missed; null
		// means no answer yet.
		FriendModule.Instance.OnUserFacebookFriendsFetched += aCode => friends = aCode;
		FriendModule.Instance.FetchUserFacebookFriends();
		Engine.RunUntil(() => friends != null);

		// The friend challenge's slide-in lists Gus; picking him readies the challenge against him.
		EChallengeErrorCode? ready = null;
		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += aCode => ready = aCode;
		ChallengeModule.Instance.ChallengeFlowController.CreateFriendChallenge();
		FriendSelectionListItem friend = null;
		Engine.RunUntil(() => (friend = UnityEngine.Object.FindObjectOfType<FriendSelectionListItem>()) != null && friend.gameObject.activeInHierarchy);
		Engine.Frames(60);
		// First name and the last name's initial: Gus Friend shows as "Gus F.".
		Assert.Equal("Gus F.", friend.m_UsernameLabel.text);
		UnityStubs.PlayerInput.Run("click", UnityStubs.ScreenDump.PathOf(friend.m_SelectFriendButton.gameObject));
		Engine.RunUntil(() => ready != null);
		Assert.Equal(EChallengeErrorCode.Success, ready);

		// Its match played, the challenge is sent to Gus.
		AbstractChallenge challenge = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge;
		challenge.UpdateUserScore(15000);
		EChallengeErrorCode? sent = null, fetched = null;
		ChallengeModule.Instance.OnChallengeSent += aCode => sent = aCode;
		ChallengeModule.Instance.SendChallenge(challenge);
		Engine.RunUntil(() => sent != null);
		Assert.Equal(EChallengeErrorCode.Success, sent);
		ChallengeModule.Instance.OnUserChallengesFetched += aCode => fetched = aCode;
		ChallengeModule.Instance.FetchUserChallenges();
		Engine.RunUntil(() => fetched != null);
		ChallengeEntry entry = Assert.Single(ChallengeModule.Instance.ChallengeEntryList, x => x.SenderId == AuthenticationModule.Instance.UserDatabaseId);
		Assert.Equal(EChallengeType.Friend, entry.ChallengeType);
		// The receiver is Gus's Facebook id from the sign-in data above.
		Assert.Equal("10002", entry.ReceiverFacebookId);
	}
}
