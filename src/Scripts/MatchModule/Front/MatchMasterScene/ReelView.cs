/*
 * Shows the five reels. When the model is initialized, it takes five Reel objects from the
 * "GameGrid" pool and lays them out in a row. It then relays model events to them: OnReelSpin
 * starts a reel's spin animation and OnReelUpdate shows or ends its result. Locked reels are never
 * animated. Finished reel animations and spin-button clicks are passed to the ReelController.
 */
using UnityEngine;

using BelmeZa;

public class ReelView : BaseGameView
{
	public RData m_ReelRData;
	public LabelButton m_SpinButton;
	
	public MatchView	m_GameView;
	public Camera		m_ViewCamera;
	
	private Reel[] mVisualReel;
	private ReelModel mModel;
	
	public ReelView() {}
	
	protected override void Destroy()
	{
		for(int i = 0; i < 5; i++)
		{
			// Detaches the completion handler from each reel before destroying it.
			mVisualReel[i].OnReelAnimationComplete -= OnReelAnimationComplete;
			Destroy(mVisualReel[i]);
		}
		
		mVisualReel = null;
		m_SpinButton = null;
	}
	
	protected void Start()
	{
		SlingoUIButton spinButton = (SlingoUIButton)m_SpinButton.GetComponent(typeof(SlingoUIButton));
		// Removes the button's own click sound.
		spinButton.SetCustomClickSoundId(ESoundId.None);
	}
	
	private ReelController TypedController
	{
		get { return mController as ReelController; }
	}
	
	protected override void Localize()
	{
		m_SpinButton.Label.text = EIngameStringId.GetString(EIngameStringId.INGAME_BTN_SPIN);
	}
	
	public override void OnModelInitialized(BaseModel aModel) {
		this.mModel = aModel as ReelModel;
		mVisualReel = new Reel[5];
		Reel item;
    	PoolGroup pool		= SlingoPoolManager.Instance.GetPoolGroup("GameGrid");
		for(int i = 0; i < 5; i++)
		{
			GameObject tRewardNodeInstance = pool.GetInstance(m_ReelRData, transform);
			item = tRewardNodeInstance.GetComponent<Reel>();
			item.transform.localScale = Vector3.one;
			// Because (5 - 1) / 2 is the integer 2, the reels sit at x = -400, -200, 0, 200 and
			// 400 around the view centre.
			item.transform.localPosition = new Vector3(200 * (i - (5 - 1) / 2), 0, 0);
			item.InitReel(i);
			item.OnReelAnimationComplete += OnReelAnimationComplete;
			mVisualReel[i] = item;
		}
	}
	
	public override void OnModelReady(BaseModel aModel) {}
	
	public override void OnModelUpdated(BaseModel aModel) {}
	
	protected override void OnStart() {}
	
	public void OnReelUpdate(BaseModel aModel, int aIndex)
	{
		mModel = aModel as ReelModel;

		if(!mModel.GetReelLock(aIndex))
		{
			// A value of -1 means the reel has no result, so its animation is simply ended.
			int value = mModel.GetReelValueAt(aIndex);
			if(value >= 0) {
				mVisualReel[aIndex].UpdateReel(value, mModel.GetReelTypeValueAt(aIndex));
			} else {
				mVisualReel[aIndex].EndAnim();
			}
		}
		else
		{
			// A locked reel has no animation to wait for, so its completion is reported at once
			// and the controller still gets one completion per updated reel.
			OnReelAnimationComplete(aIndex);
		}
	}
	
	public void OnReelSpin(int aIndex)
	{
		if(!mModel.GetReelLock(aIndex))
		{
			mVisualReel[aIndex].SpinReel();
		}
	}
	
	public void OnReelAnimationComplete(int aIndex)
	{
		TypedController.OnReelAnimationComplete(aIndex);
	}
	
	public void EndReelAnimation(int aIndex)
	{
		mVisualReel[aIndex].EndAnim();
	}

    public void PauseReelAnimation() { 
        for(int i=0;i<mVisualReel.Length;i++) {
            mVisualReel[i].PauseReel();
        }
    }

    public void ResumeReelAnimation() { 
        for(int i=0;i<mVisualReel.Length;i++) {
            mVisualReel[i].ResumeReel();
        }
    }
	
	protected override void OnActiveLanguageChanged()
	{
		this.Localize();
	}
	
	public Vector3 GetReelScreenPositionAt(int aReelIndex)
	{
		Reel reel = mVisualReel[aReelIndex];
		// Converts the reel's world position to screen coordinates through m_ViewCamera.
		return m_ViewCamera.WorldToScreenPoint(reel.transform.position);
	}
	
	public Vector3 GetReelPositionAt(int aReelIndex)
	{
		return mVisualReel[aReelIndex].transform.position;
	}
	
	public Vector3 GetSpinButtonPosition()
	{
		return m_SpinButton.transform.position;
	}
	
	public bool IsReelSpinning(int index) {
		return mVisualReel[index].IsSpinning;
	}

	public void DisableSpinButton() { 
		m_SpinButton.IsEnabled = false;
	}
	
	protected override void RegisterEvents()
	{
		// UnregisterEvents removes this same controller handler again.
		UIEventListener.Get(m_SpinButton.gameObject).onClick += TypedController.OnSpinButtonClicked;
	}
	
	protected override void UnregisterEvents()
	{
		UIEventListener.Get(m_SpinButton.gameObject).onClick -= TypedController.OnSpinButtonClicked;
	}	
}
