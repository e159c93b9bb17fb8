/*
 * Launches one rocket per pending reel. For each reel, a coroutine daubs grid cases from the
 * bottom row upward every 0.15 s until it reaches a blocked or pattern case, while
 * CreateRocketAnimation spawns the rocket sprite and works out its target and flight time. Once
 * every rocket has been created, each gets a rocket FX tweened to its target, followed by an
 * explosion. When every explosion's last frame has played, all pooled objects are released and the
 * next animation step begins. The single counter mRocketDestroyedCount counts launches first and
 * explosions afterwards, and is reset to zero between the two phases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using BelmeZa;

public class RocketAnimation: AbstractAnimation {

	private const float ROCKET_FX_ANIMATION_TIME = 0.35f;
	private const int REEL_SLOT_WIDTH = 200;

	/// <summary>
	/// Static, so after the first load the resource lookups are shared by all instances.
	/// </summary>
	private static RData mCachedRData;
	private static RData mCachedExplosionRData;

	private List<int> mPendingRocketAnimation; //reel number
	private GridController mGridController;
	private PoolGroup mGameGridPool;
	private List<RocketObject> mRocketList;
	private List<GameObject> mExplosionList;
	/// <summary>
	/// Counts created rockets first, then finished explosions; see OnRocketLaunched and
	/// OnExplosionEnded.
	/// </summary>
	private int mRocketDestroyedCount;

	public RocketAnimation(List<int> aPendingRocketAnimation){
		mPendingRocketAnimation = aPendingRocketAnimation;
		mRocketList = new List<RocketObject>();
		mExplosionList = new List<GameObject>();
		mGameGridPool = SlingoPoolManager.Instance.GetPoolGroup("GameGrid");
	}

	public GridController GridController{
		set{ mGridController = value; }
	}

	public override void Destroy (){
		mPendingRocketAnimation = null; 
		mGridController = null;
		if(mRocketList.Count > 0){
			DisposeRockets();
		}
		mRocketList = null;
		mExplosionList = null;
		mGameGridPool = null;
		base.Destroy ();
	}

	public override void Execute (){

		for(int i =0; i < mPendingRocketAnimation.Count; i++){
			MonoSingleton<AppManager>.Instance.StartCoroutine(PlayRocketAnimation(mPendingRocketAnimation[i]));
		}
	}

	IEnumerator PlayRocketAnimation(int aReelIndex){

		MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.RocketLaunch);

		CreateRocketAnimation(aReelIndex);

		bool stopAnimation = false;
		for (int i = 4; i >= 0; --i) {

			yield return new WaitForSeconds(0.15f);

			// A blocked or pattern case is still daubed before the climb stops; otherwise all five
			// rows up to row 0 are daubed.
			if(mGridController.GetCase(aReelIndex, i).Status == EGridCaseStatus.Blocked || mGridController.GetCaseProperty(aReelIndex, i).IsPattern){
				stopAnimation = true;
			}	
			mGridController.DaubCaseAt(aReelIndex, i, false);

			if(stopAnimation){
				MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.RocketExplosion);
				break;
			} 
		}
	}

	private void CreateRocketAnimation (int aReelIndex){

		if(mCachedRData == null)
		{
			mCachedRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "RocketAnimation", typeof(GameObject));
		}
		
		Camera mainCam = mGridController.TypedView.m_FXCamera;
		Camera multiSpriteCam = mGridController.TypedView.m_MultispriteCamera;
		
		RData rData = mCachedRData;
		GameObject rocket = mGameGridPool.GetInstance(rData, mAnimationContainer);
		
		Vector3 position = rocket.transform.localPosition;
		// Each reel is offset 200 units further to the right.
		position.x += aReelIndex * REEL_SLOT_WIDTH;
		rocket.transform.localPosition = position;
		rocket.transform.position = multiSpriteCam.TranslatePointToCamera(rocket.transform.position, mainCam);
		
		MultiSpriteBehavior multiSprite = rocket.GetComponentInChildren<MultiSpriteBehavior>();
		multiSprite.Play(AnimationController.PlayMode.PLAYMODE_ONCE);
		
		float animationTime = ROCKET_FX_ANIMATION_TIME;
		Vector3 targetPos = mGridController.GetCasePosition(aReelIndex, 0, null);
		// Scans from row 4 upward and stops at the first blocked or pattern case. It aims the
		// rocket there and cuts the flight time by 0.07 s per row index; for example, a stop at
		// row 2 gives 0.35 - 0.14 = 0.21 s. With no such case, the rocket aims at row 0 and flies
		// for the full 0.35 s.
		for (int i = 4; i >= 0; --i) {
			if(mGridController.GetCase(aReelIndex, i).Status == EGridCaseStatus.Blocked || mGridController.GetCaseProperty(aReelIndex, i).IsPattern){
				animationTime -= (i * (ROCKET_FX_ANIMATION_TIME / GridSize.GRID_DIMENSION));
				targetPos = mGridController.GetCasePosition(aReelIndex, i, null);
				break;
			}
		}
		targetPos = multiSpriteCam.TranslatePointToCamera(targetPos, mainCam);
		
		mRocketList.Add(new RocketObject(rocket, targetPos, animationTime));
		MonoSingleton<AppManager>.Instance.StartCoroutine(OnRocketLaunched());
	}

	private IEnumerator OnRocketLaunched(){
		mRocketDestroyedCount++;
		// Only the call for the last created rocket continues, so all the FX launch together after
		// a 0.15 s pause.
		if(mRocketDestroyedCount == mPendingRocketAnimation.Count){
			mRocketDestroyedCount = 0;
			yield return new WaitForSeconds(0.15f);
			int cachedListLength = mRocketList.Count;
			for(int i = 0; i < cachedListLength; i++){
				RocketObject rocketObject = mRocketList[i];
				Vector3 position = GameFXManager.Instance.m_FXCamera.WorldToScreenPoint(rocketObject.mRocket.transform.position);
				// The FX maximum duration equals the flight time, so GameFXManager ends it no
				// later than its arrival.
				GameObject rocketFx = GameFXManager.Instance.PlayGameFX(EUIFX.Rocket, position, rocketObject.mAnimationTime);
				TweenParms parms = new TweenParms();
				parms.AutoKill(true);
				parms.Prop("position", rocketObject.mTargetPosition);
				parms.Ease(EaseType.Linear);
				HOTween.To(rocketFx.transform, rocketObject.mAnimationTime, parms);
				// The explosion is spawned after the same flight time.
				MonoSingleton<AppManager>.Instance.StartCoroutine(RocketFxUpdate(rocketObject.mAnimationTime, rocketFx.transform));
			}
		}
	}

	private IEnumerator RocketFxUpdate (float aWaitingTime, Transform aRocket){
		yield return new WaitForSeconds(aWaitingTime);
		CreateRocketExplosion(aRocket.transform.localPosition);
	}
	
	private void CreateRocketExplosion (Vector3 aPosition){
		
		if(mCachedExplosionRData == null)
		{
			mCachedExplosionRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "RocketExplosion", typeof(GameObject));
		}
		
		RData rData = mCachedExplosionRData;

		GameObject explosion = mGameGridPool.GetInstance(rData, mAnimationContainer);
		explosion.transform.position = aPosition;
		
		MultiSpriteBehavior multisprite = explosion.GetComponentInChildren<MultiSpriteBehavior>();
		multisprite.Play(AnimationController.PlayMode.PLAYMODE_ONCE);
		multisprite.AddLastFrameTriggeredEvent(OnExplosionEnded);
		mExplosionList.Add(explosion);
		
	}

	private void OnExplosionEnded (){
		mRocketDestroyedCount++;
		// Once every rocket's explosion has ended, everything is released and the step completes
		// 0.1 s later.
		if(mRocketDestroyedCount == mRocketList.Count){
			DisposeRockets();
			MonoSingleton<AppManager>.Instance.StartCoroutine(ValidateAnimationComplete());
		}
	}

	private void DisposeRockets(){
		mRocketDestroyedCount = 0;
		MultiSpriteBehavior multisprite;
		int cachedListLength = mRocketList.Count;
		for(int i = 0; i < cachedListLength; i++){
			RocketObject rocketObject = mRocketList[i];
			multisprite = rocketObject.mRocket.GetComponent<MultiSpriteBehavior>();
			// Frames are reset to 0 and the explosion handlers removed, so reused pooled objects
			// start from the first frame with no leftover handler.
			multisprite.SetFrame(0);
			mGameGridPool.ReleaseInstance(rocketObject.mRocket);
		}
		mRocketList.Clear();
		cachedListLength = mExplosionList.Count;
		for(int i = 0; i < cachedListLength; i++){
			GameObject explosion = mExplosionList[i];
			multisprite = explosion.GetComponentInChildren<MultiSpriteBehavior>();
			multisprite.SetFrame(0);
			multisprite.RemoveLastFrameTriggeredEvent(OnExplosionEnded);
			mGameGridPool.ReleaseInstance(explosion);
		}
		mExplosionList.Clear();
	}

	private IEnumerator ValidateAnimationComplete(){
		yield return new WaitForSeconds(0.1f);
		ProcessNextStep(true);
	}
}

/// <summary>
/// Per-rocket data: the pooled rocket object, its target position in FX camera space and its flight
/// time.
/// </summary>
class RocketObject{
	public GameObject mRocket;
	public Vector3 mTargetPosition;
	public float mAnimationTime;

	public RocketObject (GameObject aRocket, Vector3 aTargetPosition, float aAnimationTime){
		mRocket = aRocket;
		mTargetPosition = aTargetPosition;
		mAnimationTime = aAnimationTime;
	}
}
