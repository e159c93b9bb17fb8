using UnityEngine;

[RequireComponent(typeof(RewardPopupView))]
public class RewardPopupController : PopupSlideController
{
    protected override void OnTweenInComplete()
    {
        base.OnTweenInComplete();
        RewardPopupView view = mPopupView as RewardPopupView;
        view.DisplayCongratulationAnim();
        
        if( BelmeZa.FtueModule.Instance.IsTutorialEnabled && !BelmeZa.FtueModule.Instance.IsTutorialCompleted(ETutorial.LevelUp) )
        {
            BelmeZa.FtueModule.Instance.InitTutorialFromScreen(ETutorial.LevelUp, new Vector3(0, 0, 0), 0, 0, m_ScreenCameras[0]);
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
        BelmeZa.LoadingManager.Instance.OnPreloadComplete -= OnMainMenuLoadingCompleted;
        ClosePopup();
    }
}
