/*
 * Routes special-tile work from the reels to one handler per EReelSpecialTile and tells listeners
 * when all of it is done. Initialize must run first: it builds the eight handlers and subscribes
 * to their events. Each ProcessEffect or ProcessDaub raises a pending count and shows the blocker
 * through OnBlockerTrigger. Handler completions count it back down, and at zero the blocker is
 * hidden and OnEffectCompleted or OnDaubCompleted fires. Reels whose type is not "Special"
 * complete without reaching a handler.
 */
using System;
using System.Collections.Generic;

using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.slingo.templates;


public class SpecialTileController : AbstractSingleton<SpecialTileController>
{
	public event Action				OnEffectCompleted;
	public event Action<int>		OnReelRefresh;
	public event Action<int>		OnDaubCompleted;
	public event Action<bool, string>	OnBlockerTrigger;
	public event Action<AbstractAnimation>												OnNewAnimation;
	
	private ReelModel												mReelModel;
	private GridController											mGridController;
	private Dictionary<EReelSpecialTile, AbstractTile>				mSpecialTile;
	
	/// <summary>
	/// Effects and daubs still waiting for a handler's completion event; the completion handlers
	/// clamp these at zero.
	/// </summary>
	private int mPendingEffectCount;
	private int mPendingDaubCount;
	
	public SpecialTileController()
	{
		mPendingEffectCount = 0;
		mPendingDaubCount = 0;
	}
	
	public void Initialize(ReelModel aReelModel, GridController aGridController, ReelView aReelView)
	{
		this.mReelModel = aReelModel;
		this.mGridController = aGridController;
		
		mSpecialTile = new Dictionary<EReelSpecialTile, AbstractTile>();
		
		// The keys must cover every value a "Special" reel can hold, because the lookups below
		// index the dictionary directly and a missing key throws.
		mSpecialTile[EReelSpecialTile.Joker] 			= new JokerTile(mGridController);
		mSpecialTile[EReelSpecialTile.SuperJoker]		= new SuperJokerTile(mGridController);
		mSpecialTile[EReelSpecialTile.TimeAdd] 			= new TimeAddTile(aReelView);
		mSpecialTile[EReelSpecialTile.TimeSubstract]	= new TimeSubstractTile(aReelView);
		mSpecialTile[EReelSpecialTile.TimePause]		= new TimePauseTile(aReelView);
		mSpecialTile[EReelSpecialTile.ReelLock]			= new ReelLockTile(mReelModel);
		mSpecialTile[EReelSpecialTile.Bomb]				= new BombTile(mGridController);
		mSpecialTile[EReelSpecialTile.Rocket]			= new RocketTile(mGridController);
		
		foreach(AbstractTile tile in mSpecialTile.Values)
		{
			tile.Init();
			tile.OnInternalEffectCompleted	+= OnInternalEffectCompleted;
			tile.OnInternalDaubCompleted	+= OnInternalDaubCompleted;
			tile.OnInternalReelUsed			+= OnInternalReelUsed;
			tile.OnNewAnimation				+= OnNewAnimationEvent;
		}
	}
	
	protected override void Destroy()
	{
		foreach(AbstractTile tile in mSpecialTile.Values)
		{
			tile.OnInternalEffectCompleted	-= OnInternalEffectCompleted;
			tile.OnInternalDaubCompleted	-= OnInternalDaubCompleted;
			tile.OnInternalReelUsed			-= OnInternalReelUsed;
			tile.OnNewAnimation				-= OnNewAnimationEvent;
			tile.Destroy();
		}
		
		mSpecialTile.Clear();
		mSpecialTile = null;
		
		mReelModel = null;
		mGridController = null;
		OnReelRefresh = null;
		OnDaubCompleted = null;
		OnEffectCompleted = null;
	}
	
	public void ProcessEffect()
	{
		// Runs all five reels as one batch. The count rises by five up front and each reel,
		// special or not, brings it down once. With two special reels and three plain ones, the
		// plain reels account for three at once, and the batch ends when both handlers report.
		mPendingEffectCount += 5;
		DispatchTrigger(true);
		
		EReelSpecialTile tReelSpecialTile;
		
		for(int i = 0; i < 5; i++)
		{
			if(mReelModel.GetReelTypeValueAt(i) == "Special")
			{
				tReelSpecialTile = (EReelSpecialTile)mReelModel.GetReelValueAt(i);
				mSpecialTile[tReelSpecialTile].ProcessEffect(i);
			}
			else
			{
				// Called directly so that plain reels count toward the batch of five.
				this.OnInternalEffectCompleted();
			}
		}
	}
	
	public void ProcessEffect(int aReelIndex)
	{
		// For a plain reel, OnEffectCompleted is raised at once, without touching the count or the
		// blocker.
		if(mReelModel.GetReelTypeValueAt(aReelIndex) == "Special")
		{
			mPendingEffectCount++;
			DispatchTrigger(true);
			
			EReelSpecialTile tReelSpecialTile = (EReelSpecialTile)mReelModel.GetReelValueAt(aReelIndex);
			mSpecialTile[tReelSpecialTile].ProcessEffect(aReelIndex);
		}
		else if(OnEffectCompleted != null)
		{
			OnEffectCompleted();
		}
	}
	
	public void ProcessDaub(int aReelIndex, int aColumn, int aLine)
	{
		// Follows the same pattern for a daub; a plain reel reports OnDaubCompleted with its index
		// immediately.
		if(mReelModel.GetReelTypeValueAt(aReelIndex) == "Special")
		{
			mPendingDaubCount++;
			DispatchTrigger(true);
			
			EReelSpecialTile tReelSpecialTile = (EReelSpecialTile)mReelModel.GetReelValueAt(aReelIndex);
			mSpecialTile[tReelSpecialTile].ProcessDaub(aReelIndex, aColumn, aLine);
		}
		else if(OnDaubCompleted != null)
		{
			OnDaubCompleted(aReelIndex);
		}
	}
	
	private void OnInternalEffectCompleted()
	{
		// A completion that arrives while nothing is pending still clamps to zero, then raises the
		// hide trigger and OnEffectCompleted again.
		mPendingEffectCount--;
		
		if(mPendingEffectCount <= 0)
		{
			mPendingEffectCount = 0;
			DispatchTrigger(false);
			
			if(OnEffectCompleted != null)
			{
				OnEffectCompleted();
			}
		}
	}
	
	private void OnInternalReelUsed(int aReelIndex)
	{
		if(OnReelRefresh != null)
		{
			OnReelRefresh(aReelIndex);
		}
	}
	
	private void OnInternalDaubCompleted(int aReelIndex)
	{
		// Only the index of the daub that brought the count to zero is passed on.
		mPendingDaubCount--;
		
		if(mPendingDaubCount <= 0)
		{
			mPendingDaubCount = 0;
			DispatchTrigger(false);
			
			if(OnDaubCompleted != null)
			{
				OnDaubCompleted(aReelIndex);
			}
		}
	}
	
	private void OnNewAnimationEvent(AbstractAnimation aAnimation)
	{
		if(OnNewAnimation != null)
		{
			OnNewAnimation(aAnimation);
		}
	}
	
	void DispatchTrigger(bool aShowBlocker)
	{
		if(OnBlockerTrigger != null)
        {
        	// The second argument tags the blocker request with its source name.
        	OnBlockerTrigger(aShowBlocker, "SpecialTile");
        }
	}
}
