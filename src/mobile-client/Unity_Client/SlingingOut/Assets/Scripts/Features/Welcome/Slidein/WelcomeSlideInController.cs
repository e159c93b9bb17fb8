/*
 * Handles the Welcome slide-in's buttons. Back tweens the panel out, the tutorial button opens the
 * How To Play slide-in, and exit changes to the login screen without tweening out.
 */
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
        MonoSingleton<SlideInManager>.Instance.ShowSlideIn(EScreens.SlideInContent.HowToPlaySlideInScreen);
    }

    public void OnExitButtonClicked( GameObject target )
    {
        SlingoScreenManager.Instance.ChangeScreen( EScreens.Game.LoginScreen );
    }
    #endregion
}
