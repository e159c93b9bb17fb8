/*
 * Drives the leaderboard table slide-in. OnStart copies the requested scope from the slide-in data
 * into the view before base start-up runs, CreateModel builds a LeaderboardModel, and the back
 * button tweens the slide-in out.
 */
using UnityEngine;

public class LeaderboardTableController : SlideInContentController
{
	protected override void Destroy()
	{
		base.Destroy();
	}

	protected override void OnStart()
	{
		LeaderboardTableView TypedView = mView as LeaderboardTableView;
		
		LeaderboardTableSlideInData wData = (LeaderboardTableSlideInData)mSlideInData;
		
		TypedView.mType = wData.Type;
		
		base.OnStart();
	}

	protected override void CreateModel()
	{
		mModel = new LeaderboardModel(true);
	}

	private LeaderboardModel TypedModel
	{
		get { return mModel as LeaderboardModel; }
	}

	public void OnBackButtonClicked()
	{
		TweenOut();
	}
}
