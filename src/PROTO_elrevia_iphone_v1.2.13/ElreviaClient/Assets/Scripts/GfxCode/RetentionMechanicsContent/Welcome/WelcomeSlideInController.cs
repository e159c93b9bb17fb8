using UnityEngine;
using BelmeZa;

[RequireComponent(typeof(WelcomeSlideInView))]
public class WelcomeSlideInController : SlideInContentController
{
    protected override void OnAwake()
    {
        base.OnAwake();
    }

    #region SLIDE IN CONTENT METHODS
    private void Exit()
    {
        TweenOut();
    }
    #endregion

    #region EVENT HANDLER

    public void OnBackButtonClicked()
    {
        Exit();
    }

    public void OnShowTutorialButtonClicked(GameObject target)
    {
        MonoSingleton<SlideInManager>.Instance.ShowSlideIn(EScreens.SlideInContent.LearnToPlaySlideIn);
    }

    public void OnExitButtonClicked( GameObject target )
    {
        ElreviaScreenManager.Instance.ChangeScreen( EScreens.Game.REGISTRATION );
    }
    #endregion
}
