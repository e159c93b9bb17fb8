/*
 * Base for the special-tile handlers. Each subclass implements ProcessEffect, run when a reel
 * lands on its tile, and ProcessDaub, run when that reel is daubed on the grid, and reports back
 * through four events that SpecialTileController subscribes to. The controller's pending counts go
 * down only through the effect and daub completion events.
 */
using System;

using com.garrarel.snowstorm.template;
using com.garrarel.slingo.templates;

public abstract class AbstractTile : IDestroyable
{
	public event Action									OnInternalEffectCompleted;
	public event Action<int>							OnInternalReelUsed;
	public event Action<int>							OnInternalDaubCompleted;
	public event Action<AbstractAnimation>				OnNewAnimation;
	
	protected const int	SECOND_TO_MILLISECOND = 1000;
	
	protected SpecialTileConfig mConfig;
	
	public AbstractTile()
	{
		// Every tile reads the first SpecialTileConfig template when it is constructed.
		this.mConfig = TemplateManager.Instance.GetFirstTemplate<SpecialTileConfig>();
	}
	
	public void Init() {}
	
	public virtual void Destroy()
	{
		// Clearing the subscribers means a destroyed tile raises nothing more.
		OnInternalEffectCompleted = null;
		OnInternalDaubCompleted = null;
		OnInternalReelUsed = null;
		OnNewAnimation = null;
		mConfig = null;
	}
	
	protected void OnEffectComplete()
	{
		if(OnInternalEffectCompleted != null)
		{
			OnInternalEffectCompleted();
		}
	}
	
	protected void OnReelUse(int aReelIndex)
	{
		if(OnInternalReelUsed != null)
		{
			OnInternalReelUsed(aReelIndex);
		}
	}
	
	protected void OnDaubComplete(int aReelIndex)
	{
		if(OnInternalDaubCompleted != null)
		{
			OnInternalDaubCompleted(aReelIndex);
		}
	}
	
	protected void DispatchNewAnimation(AbstractAnimation aAnimation)
	{
		if(OnNewAnimation != null)
		{
			OnNewAnimation(aAnimation);
		}
	}
	
	public abstract void ProcessEffect(int aReelIndex);
	public abstract void ProcessDaub(int aReelIndex, int aColumn, int aLine);
}
