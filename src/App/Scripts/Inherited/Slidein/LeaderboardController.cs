/// <summary>
/// Runs the leaderboard slide-in menu. It builds a LeaderboardModel in non-friend mode. It lets
/// tutorials run only while the slide-in is fully shown, by clearing the tutorial module's block
/// flag when the entry tween ends and setting it when the exit tween ends. On entry it also starts
/// the leaderboard tutorial if tutorials are enabled and that one is not yet completed. Each of the
/// four category buttons opens a separate table slide-in carrying its leaderboard type.
/// </summary>
public class LeaderboardController : SlideInContentController
{
    protected override void Destroy()
    {
        base.Destroy();
    }

    protected override void OnStart()
	{
        base.OnStart();
    }

    protected override void CreateModel()
    {
        // Passing false makes the model skip the friend user data request after its leaderboard
        // refresh, so loading is reported finished right after the module answers.
        mModel = new LeaderboardModel(false);
    }

    private LeaderboardModel TypedModel
    {
        get { return mModel as LeaderboardModel; }
    }

    private LeaderboardView TypedView
    {
        get { return mView as LeaderboardView; }
    }

    protected override void OnTweenInComplete()
    {
        base.OnTweenInComplete();

        BelmeZa.MonoSingleton<FtueModule>.Instance.BlockTutorial = false;

        if (BelmeZa.MonoSingleton<FtueModule>.Instance.IsTutorialEnabled && !BelmeZa.MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.Leaderboard))
        {
            UnityEngine.Vector3 positionOffset = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);
            // The tutorial is anchored with a zero offset on the first screen camera, so
            // m_ScreenCameras needs at least one entry by the time the entry tween ends.
            BelmeZa.MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.Leaderboard, positionOffset, 0, 0, m_ScreenCameras[0]);
        }
    }

    protected override void OnTweenOutComplete()
    {
        base.OnTweenOutComplete();

        BelmeZa.MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
    }
    public void OnBackButtonClicked()
    {
        TweenOut();
    }
    public void OnFriendsLeaderboardButtonClicked(UnityEngine.GameObject aGameObject)
    {
        // Each button builds fresh slide-in data that differs only in Type; the clicked game
        // object passed in is not used.
        LeaderboardTableSlideInData slideInData = new LeaderboardTableSlideInData();
        slideInData.Type = LeaderboardTableSlideInData.LeaderboardType.Friend;
        BelmeZa.MonoSingleton<SlideInManager>.Instance.ShowSlideIn(slideInData);
    }

    public void OnWorldLeaderboardButtonClicked(UnityEngine.GameObject aGameObject)
    {
        LeaderboardTableSlideInData slideInData = new LeaderboardTableSlideInData();
        slideInData.Type = LeaderboardTableSlideInData.LeaderboardType.World;
        BelmeZa.MonoSingleton<SlideInManager>.Instance.ShowSlideIn(slideInData);
    }

    public void OnCountryLeaderboardButtonClicked(UnityEngine.GameObject aGameObject)
    {
        LeaderboardTableSlideInData slideInData = new LeaderboardTableSlideInData();
        slideInData.Type = LeaderboardTableSlideInData.LeaderboardType.Country;
        BelmeZa.MonoSingleton<SlideInManager>.Instance.ShowSlideIn(slideInData);
    }

    public void OnRegionLeaderboardButtonClicked(UnityEngine.GameObject aGameObject)
    {
        LeaderboardTableSlideInData slideInData = new LeaderboardTableSlideInData();
        slideInData.Type = LeaderboardTableSlideInData.LeaderboardType.Region;
        BelmeZa.MonoSingleton<SlideInManager>.Instance.ShowSlideIn(slideInData);
    }
}
