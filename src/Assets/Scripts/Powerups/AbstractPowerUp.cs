/*
 * Base for power-up game logic, holding the grid and reel controllers, an active flag and a local
 * quantity read from inventory at construction. Activate is the shared consume path. OnPreConsume
 * decrements the local count and sets the flag, the subclass completes activation, a challenge
 * counter is saved and one unit is consumed from inventory. The other virtual methods are empty
 * hooks that GamePowerUpController calls only on active instances.
 */
using System;
using BelmeZa;

public abstract class AbstractPowerUp : IDestroyable
{
	public event Action<AbstractAnimation> OnNewAnimation;

	protected GridController mGridController;
	protected ReelController mReelController;

	protected bool mIsActive;
	/// <summary>
	/// Local copy of the stock; UpdateQuantity resyncs it, for example after a shop purchase.
	/// </summary>
	protected int mRemainingQuantity;

	public AbstractPowerUp(EPowerUpType aPowerUpType, GridController aGridController, ReelController aReelController)
	{
		mGridController = aGridController;
		mReelController = aReelController;

		mIsActive = false;
		mRemainingQuantity = MonoSingleton<InventoryModule>.Instance.PowerUps.GetPowerUpQuantity(aPowerUpType);
	}

	public virtual void Destroy()
	{
		mIsActive = false;
		mReelController = null;
		mGridController = null;
	}

	public virtual bool IsActive { get { return mIsActive; } }

	public int RemainingQuantity { get { return mRemainingQuantity; } }

	public void UpdateQuantity(int aRemainingQuantity)
	{
		mRemainingQuantity = aRemainingQuantity;
	}

	public abstract int DurationRemaining { get; }

	public virtual void Activate()
	{
		OnPreConsume();
		OnPowerupActivationComplete();

		LocalChallengeData data = MonoSingleton<LocalSaveManager>.Instance.ChallengeData;

		// Only three types are counted; any other type, such as InstaSlingo, saves the data
		// unchanged.
		switch (PowerupType)
		{
			case EPowerUpType.SlingoVision:
				data.ConsumedPowerUps.SlingoVision++;
				break;
			case EPowerUpType.BlastTile:
				data.ConsumedPowerUps.BlastTiles++;
				break;
			case EPowerUpType.PointMultiplier:
				data.ConsumedPowerUps.PointMultiplier++;
				break;
		}
		data.Save();

		// The local count was already lowered in OnPreConsume, so both counts drop by one.
		MonoSingleton<InventoryModule>.Instance.ConsumePowerUpInInventory(PowerupType, 1);
	}

	protected virtual void OnPreConsume()
	{
		mRemainingQuantity--;
		mIsActive = true;
	}

	protected abstract EPowerUpType PowerupType { get; }

	protected abstract void OnPowerupActivationComplete();

	public virtual void Spin()
	{
	}

	public virtual void SpinCompleted()
	{
	}

	public virtual void CaseDaubed(int aColumn, int aLine)
	{
	}

	public virtual void UpdateReel(int aIndex)
	{
	}

	public virtual void Collapse()
	{
	}

	protected void DispatchNewAnimation(AbstractAnimation aAnimation)
	{
		// Raises nothing when no listener is attached.
		if (OnNewAnimation != null)
		{
			OnNewAnimation(aAnimation);
		}
	}
}
