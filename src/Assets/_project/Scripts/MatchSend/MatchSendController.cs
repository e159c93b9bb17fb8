/*
 * Marks the active one-vs-one challenge as ready to send and handles the send screen's buttons. On
 * start it runs the outro music coroutine, shows the main background and may show the send
 * tutorial. It then writes the challenge's opponent, score and seed into a new unsent challenge in
 * the local save and saves it. The back button returns to the match result screen. The next
 * button, whether clicked directly or triggered by the tutorial, plays the send sound and asks the
 * challenge flow controller to confirm the send.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.slingo.templates;
using allalor.common.patterns;
using BelmeZa;
using com.garrarel.snowstorm.template;

[RequireComponent(typeof(MatchSendView))]
public class MatchSendController : BaseController
{
    /// <summary>
    /// Set only when the send tutorial is started; it is read back as a ChallengeSendTutorial.
    /// </summary>
    private AbstractTutorial mCurrentTutorial;

    protected override void Destroy()
    {
    }

    protected override void OnStart()
    {
        // Started by name, so the string must match the PlayOutroMusic method below.
        StartCoroutine("PlayOutroMusic");

        BackgroundManager.Instance.DisplayBackground(EScreens.Background.MainBackgroundScreen);
        DisplayTutorial();

        LocalChallengeData localChallengeData = MonoSingleton<LocalSaveManager>.Instance.ChallengeData;
        // A new object replaces any unsent challenge already in the save.
        localChallengeData.UnsentChallenge = new UnsentChallenge();
        OneVsOneChallenge activeChallenge = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge as OneVsOneChallenge;
        IOpponent opponent = activeChallenge.Opponent;
        // Only a human opponent has a Facebook id; any other opponent gives null, which is stored
        // as an empty string below.
        string lInviteeFacebookId = (opponent is HumanOpponent ? ((HumanOpponent) opponent).FacebookId : null);
        localChallengeData.UnsentChallenge.FacebookId = lInviteeFacebookId ?? string.Empty;
        localChallengeData.UnsentChallenge.OpponentId = opponent.UniqueUserId;
        localChallengeData.UnsentChallenge.Score = activeChallenge.UserScore;
        localChallengeData.UnsentChallenge.Seed = activeChallenge.RandomSeed;
        // The cancel marker is cleared before Save so that both changes are written together.
        localChallengeData.ClearChallengeToCancel();
        localChallengeData.Save();
    }

    protected override void CreateModel()
    {
        mModel = new MatchSendModel();
    }

    private MatchSendModel TypedModel
    {
        get
        {
            return (MatchSendModel) mModel;
        }
    }

    private MatchSendView TypedView
    {
        get
        {
            return (MatchSendView) mView;
        }
    }

    public void OnBackButtonClicked()
    {
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MatchResultScreen);
    }

    public void OnNextButtonClicked(GameObject aGameObject)
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.MenuChallengeSendMsg);
        ChallengeModule.Instance.ChallengeFlowController.ConfirmSendChallenge();
	}

    private void DisplayTutorial()
    {
        if (MonoSingleton<FtueModule>.Instance.IsTutorialEnabled && !MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.ChallengeSend))
        {
            // Anchors the tutorial on the next button, using the button sprite's width and height
            // and the first screen camera.
            mCurrentTutorial = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.ChallengeSend, TypedView.m_NextButton.transform.position, TypedView.m_NextButton.GetComponentInChildren<UISprite>().width, TypedView.m_NextButton.GetComponentInChildren<UISprite>().height, m_ScreenCameras[0]);
            (mCurrentTutorial as ChallengeSendTutorial).SetButton(TypedView.m_NextButton.gameObject);
            (mCurrentTutorial as ChallengeSendTutorial).OnActionTriggered += ChallengeSendTutorialAction;
        }
    }

    /// <summary>
    /// Unsubscribes first, so one tutorial trigger reaches the send path only once.
    /// </summary>
    public void ChallengeSendTutorialAction()
    {
        (mCurrentTutorial as ChallengeSendTutorial).OnActionTriggered -= ChallengeSendTutorialAction;
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.MenuChallengeSendMsg);
        OnNextButtonClicked(TypedView.m_NextButton.gameObject);
    }

    private IEnumerator PlayOutroMusic()
    {
        AudioController.StopMusic();
        AudioController.Play(ESoundId.InGameOutroPending.ToString());

        // Waits the first playing instance's clip length minus two seconds before the menu loop
        // starts; a 10 second clip gives an 8 second wait.
        yield return new WaitForSeconds(AudioController.GetPlayingAudioObjects(ESoundId.InGameOutroPending.ToString()) [0].clipLength - (float) 2);

        AudioController.PlayMusic(ESoundId.MenuLoop.ToString());
    }
}
