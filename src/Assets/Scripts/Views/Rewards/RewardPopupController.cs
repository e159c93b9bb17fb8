/*
 * After the slide-in, plays the reward view's congratulation animation and starts the level-up
 * tutorial if tutorials are on and that tutorial is not done. The back button is ignored; the
 * popup closes from the close button or when the main-menu preload finishes.
 */
using UnityEngine;

[RequireComponent(typeof(RewardPopupView))]
public class RewardPopupController : PopupSlideController
{
    protected override void OnTweenInComplete()
    {
        base.OnTweenInComplete();
        RewardPopupView view = mPopupView as RewardPopupView;
        view.DisplayCongratulationAnim();
        
        if( FtueModule.Instance.IsTutorialEnabled && !FtueModule.Instance.IsTutorialCompleted(ETutorial.LevelUp) )
        {
            FtueModule.Instance.InitTutorialFromScreen(ETutorial.LevelUp, new Vector3(0, 0, 0), 0, 0, m_ScreenCameras[0]);
        }
    }

    public void OnCloseClicked(GameObject aGameObject)
    {
        ((RewardPopupView)mView).m_CongratulationAnim.gameObject.SetActive(false);
       
        ClosePopup();
    }

    public override void ExecuteBackButton()
    {
    }

    public void OnMainMenuLoadingCompleted()
    {
        // Unsubscribes first so the handler runs only once per subscription.
        LoadingManager.Instance.OnPreloadComplete -= OnMainMenuLoadingCompleted;
        ClosePopup();
    }
}
