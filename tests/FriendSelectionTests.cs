using System;
using System.Linq;
using BelmeZa;
using UnityEngine;
using Xunit;

// The friend picker's model (FriendSelectionSlideInModel) over FriendModule's friends.
public class FriendSelectionTests
{
	[Fact]
	public void SortsTogglesAndFiltersTheFriends()
	{
		var friends = new GameObject("FriendModule").AddComponent<FriendModule>();
		Engine.Frames(1);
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
		model.SortFriendsByName();
		Assert.Equal("carla,Bert,Anna", names());
		// By date starts with the latest; pressing again turns the order, and the order is kept per key.
		model.SortFriendsByDate();
		Assert.Equal("Anna,carla,Bert", names());
		model.SortFriendsByDate();
		Assert.True(model.IsAscendingOrder);
		model.SortFriendsByName();
		Assert.Equal("carla,Bert,Anna", names());
		model.SortFriendsByDate();
		Assert.Equal("Bert,carla,Anna", names());

		model.FilterFriendsByString("ER");
		Assert.Equal("Bert", names());
		Assert.True(model.IsScrollListCountChanged);

		UnityEngine.Object.Destroy(friends.gameObject);
		Engine.Frames(1);
	}
}
