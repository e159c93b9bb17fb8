/*
 * Test screen that adjusts an effect count shown in a label and spawns grids of looping
 * MultiSpriteBehavior animations. Each icewave button adds 25 animated objects to a shared list.
 * It then starts a coroutine that, every frame, reattaches the two digit attach points of each
 * listed object to the next entry of a sprite or animation list. Both coroutines share the list
 * and the cycling index, and they have no exit condition. Button handlers are wired in
 * RegisterEvents and removed in UnregisterEvents.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class ProgTestView : BaseGameView {

	public LabelButton m_BackButton;
	public UILabel m_QuantityLabel;
	public LabelButton m_DecreaseButton;
	public LabelButton m_IncreaseButton;
	public LabelButton m_LaunchFXButton;
	public LabelButton m_StartIcewaveButton;
	public LabelButton m_StartIcewaveButton2;
	public Transform m_IcewaveContainer;

	public RData m_MultiSpriteAtlas;
	public RData m_MultiSpriteTexture;
	public RData m_MultiSpriteAnim;
	public List<Sprite> m_PossibleSpriteList;
	public Material m_SpriteMaterial;
	public List<RData> m_PossibleAnimationList;


	/// <summary>
	/// Kept at 1 or more by the decrease button, with no upper bound on increase.
	/// </summary>
	private int mFXCount;
	public int m_DefaultFXCount = 5;

	/// <summary>
	/// Grows by 25 on each icewave click and is never cleared, so repeated clicks add more objects
	/// for every running coroutine to update.
	/// </summary>
	private List<MultiSpriteBehavior> mMultiSpriteList = new List<MultiSpriteBehavior>();


	/// <summary>
	/// Cycling position shared by ChangeSprite and ChangeSprite2; each running coroutine advances
	/// it once per frame.
	/// </summary>
	private int mSpriteIndex;

	protected override void Destroy () {
		m_BackButton = null;
		m_QuantityLabel = null;
		m_DecreaseButton = null;
		m_IncreaseButton = null;
		m_LaunchFXButton = null;
		m_StartIcewaveButton = null;

	}

	protected void Start()
	{
		// Seeds the count from m_DefaultFXCount and shows it, e.g. "Count: 5".
		mFXCount = m_DefaultFXCount;
		m_QuantityLabel.text = "Count: " + mFXCount;
	}

	protected override void Localize () {
	}

	public override void OnModelInitialized (BaseModel aModel) {
	}

	public override void OnModelReady (BaseModel aModel) {
	}

	public override void OnModelUpdated (BaseModel aModel) {
	}

	protected override void OnStart () {
	}

	protected override void RegisterEvents () {
		UIEventListener.Get(m_BackButton.gameObject).onClick += OnBackButtonClicked;
		UIEventListener.Get(m_DecreaseButton.gameObject).onClick += OnDecreaseButtonClicked;
		UIEventListener.Get(m_IncreaseButton.gameObject).onClick += OnIncreaseButtonClicked;
		UIEventListener.Get(m_LaunchFXButton.gameObject).onClick += OnLaunchFXButtonClicked;
		UIEventListener.Get(m_StartIcewaveButton.gameObject).onClick += OnStartIcewaveButtonClicked;
		UIEventListener.Get(m_StartIcewaveButton2.gameObject).onClick += OnStartIcewaveButtonClicked2;
	}

	protected override void UnregisterEvents () {
		UIEventListener.Get(m_BackButton.gameObject).onClick -= OnBackButtonClicked;
		UIEventListener.Get(m_DecreaseButton.gameObject).onClick -= OnDecreaseButtonClicked;
		UIEventListener.Get(m_IncreaseButton.gameObject).onClick -= OnIncreaseButtonClicked;
		UIEventListener.Get(m_LaunchFXButton.gameObject).onClick -= OnLaunchFXButtonClicked;		
		UIEventListener.Get(m_StartIcewaveButton.gameObject).onClick -= OnStartIcewaveButtonClicked;
		UIEventListener.Get(m_StartIcewaveButton2.gameObject).onClick -= OnStartIcewaveButtonClicked2;
	}

	private void OnBackButtonClicked(GameObject aGameObject){
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.ProgTestScreen);
	}

	private void OnDecreaseButtonClicked(GameObject aGameObject){		
		if (mFXCount > 1)
		{
			mFXCount--;
			m_QuantityLabel.text = "Count: " + mFXCount;
		}
	}

	private void OnIncreaseButtonClicked(GameObject aGameObject){		
		mFXCount++;
		m_QuantityLabel.text = "Count: " + mFXCount;
	}

	private void OnLaunchFXButtonClicked(GameObject aGameObject){		
		for (int i = 0; i < mFXCount; i++) {
		}

	}
		
	private void OnStartIcewaveButtonClicked(GameObject aGameObject) {

		for (int i = 0; i < 25; i++) {
			GameObject go = new GameObject("Anim" + i);
			go.transform.parent = m_IcewaveContainer;
			go.transform.localScale = new Vector3(200f, 200f, 200f);
			// Lays out a 5x5 grid with 150-unit spacing: i=7 gives column 2, row 1, i.e. (300,
			// 150). i/5 is already integer division before Mathf.Floor.
			go.transform.localPosition = new Vector3(150f * (i % 5), (Mathf.Floor(i / 5) * 150f), 0f);
			
			MultiSpriteBehavior mSprite = go.AddComponent<MultiSpriteBehavior>();
			mSprite.Init(m_MultiSpriteAtlas, m_MultiSpriteTexture, m_MultiSpriteAnim);
			mSprite.Play(AnimationController.PlayMode.PLAYMODE_LOOP);
			
			mMultiSpriteList.Add(mSprite);
		}
		
		// Each click starts another coroutine; with several running, mSpriteIndex moves several
		// steps per frame.
		StartCoroutine(ChangeSprite());
	}
	
	IEnumerator ChangeSprite()
	{
		while(true)
		{
			// Count read once per pass; objects added meanwhile are picked up on the next frame.
			int iLen = mMultiSpriteList.Count;
			for (int i=0; i<iLen; ++i)
			{
				// Both attach points are emptied and then given the same sprite and material on
				// every frame.
				mMultiSpriteList[i].DetachMultiSprite("attach_digit_00");
				mMultiSpriteList[i].DetachMultiSprite("attach_digit_01");

				mMultiSpriteList[i].AttachMultiSprite("attach_digit_00", m_PossibleSpriteList[mSpriteIndex], m_SpriteMaterial);
				mMultiSpriteList[i].AttachMultiSprite("attach_digit_01", m_PossibleSpriteList[mSpriteIndex], m_SpriteMaterial);
			}			
			
			// Wraps to 0 after the last entry: with 3 sprites the sequence is 0, 1, 2, 0.
			++mSpriteIndex;
			if (mSpriteIndex >= m_PossibleSpriteList.Count)
			{
				mSpriteIndex = 0;
			}
			yield return null;
		}
	}


	private void OnStartIcewaveButtonClicked2(GameObject aGameObject) {
		for (int i = 0; i < 25; i++) {
			GameObject go = new GameObject("Anim" + i);
			go.transform.parent = m_IcewaveContainer;
			go.transform.localScale = new Vector3(200f, 200f, 200f);
			go.transform.localPosition = new Vector3(150f * (i % 5), (Mathf.Floor(i / 5) * 150f), 0f);
			
			MultiSpriteBehavior mSprite = go.AddComponent<MultiSpriteBehavior>();
			mSprite.Init(m_MultiSpriteAtlas, m_MultiSpriteTexture, m_MultiSpriteAnim);
			mSprite.Play(AnimationController.PlayMode.PLAYMODE_LOOP);
			
			
			mMultiSpriteList.Add(mSprite);
		}
		
		StartCoroutine(ChangeSprite2());
	}
	
	IEnumerator ChangeSprite2()
	{
		while(true)
		{
			int iLen = mMultiSpriteList.Count;
			for (int i=0; i<iLen; ++i)
			{
				mMultiSpriteList[i].DetachMultiSprite("attach_digit_00");
				mMultiSpriteList[i].DetachMultiSprite("attach_digit_01");

				// Like ChangeSprite, but attaches an animation from m_PossibleAnimationList using
				// the shared atlas and texture.
				mMultiSpriteList[i].AttachMultiSprite("attach_digit_00", m_MultiSpriteAtlas, m_MultiSpriteTexture, m_PossibleAnimationList[mSpriteIndex]);
				mMultiSpriteList[i].AttachMultiSprite("attach_digit_01", m_MultiSpriteAtlas, m_MultiSpriteTexture, m_PossibleAnimationList[mSpriteIndex]);
			}			
			
			++mSpriteIndex;
			// Wraps against the count of m_PossibleAnimationList, while ChangeSprite wraps against
			// the count of m_PossibleSpriteList.
			if (mSpriteIndex >= m_PossibleAnimationList.Count)
			{
				mSpriteIndex = 0;
			}
			yield return null;
		}
	}
}
