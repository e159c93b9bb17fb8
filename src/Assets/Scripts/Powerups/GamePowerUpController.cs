/*
 * Singleton that creates one AbstractPowerUp per EPowerUpType value and routes game events to
 * them. Initialize must run first: it builds each logic type named by PowerUpAttribute, forwards
 * its animations and records the enum order. UsePowerUp activates a power-up that is in stock.
 * Otherwise it opens a shop popup, pauses the timer and shows the overlay, and mPendingShopPopup
 * blocks new requests until the close callback activates any purchase and resumes. Spin, daub,
 * reel and collapse notices reach only active power-ups, in enum order.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using ObreVik;
using UnityEngine;

public class GamePowerUpController : AbstractSingleton<GamePowerUpController>
{
	public event Action<AbstractAnimation> OnNewAnimation;
	public event Action<EPowerUpType> OnPowerUpActivated;

	/// <summary>
	/// One instance per type; mPowerUpTypeList fixes the order in which notices are sent.
	/// </summary>
	private Dictionary<EPowerUpType, AbstractPowerUp> mPowerUpTypeToInstanceMap;
	private List<EPowerUpType> mPowerUpTypeList;
	/// <summary>
	/// Non-null while the shop popup is open.
	/// </summary>
	private ShopPowerUpPopupData mPendingShopPopup;

	private GridController mGridController;

	protected override void Destroy()
	{
		OnNewAnimation = null;
		OnPowerUpActivated = null;

		// Unsubscribing before Destroy stops a destroyed power-up from forwarding animations; this
		// path needs Initialize to have run.
		foreach (AbstractPowerUp powerup in mPowerUpTypeToInstanceMap.Values)
		{
			powerup.OnNewAnimation -= OnNewAnimationEvent;
			powerup.Destroy();
		}

		mPowerUpTypeToInstanceMap.Clear();
		mPowerUpTypeList.Clear();
	}

	public void Initialize(GridController aGridController, ReelController aReelController)
	{
		mGridController = aGridController;

		mPowerUpTypeToInstanceMap = new Dictionary<EPowerUpType, AbstractPowerUp>();
		mPowerUpTypeList = new List<EPowerUpType>();

		EPowerUpType[] powerups = (EPowerUpType[]) Enum.GetValues(typeof(EPowerUpType));
		for (int i = 0, maxCount = powerups.Length; i < maxCount; ++i)
		{
			EPowerUpType powerUpType = powerups[i];
			PowerUpAttribute pua = powerUpType.GetAttribute<PowerUpAttribute>();
			// Each logic type needs a constructor taking the grid and reel controllers, and each
			// enum value needs a PowerUpAttribute, or this throws.
			AbstractPowerUp powerup = Activator.CreateInstance(pua.GameLogicType, aGridController,
				aReelController) as AbstractPowerUp;
			powerup.OnNewAnimation += OnNewAnimationEvent;
			mPowerUpTypeList.Add(powerUpType);
			mPowerUpTypeToInstanceMap[powerUpType] = powerup;
		}
	}

	public bool IsPowerUpActive(EPowerUpType aPowerUpType)
	{
		// This query and OnCollapseCompleted return quietly before Initialize; the other queries
		// dereference the map.
		if (mPowerUpTypeToInstanceMap != null && mPowerUpTypeToInstanceMap.ContainsKey(aPowerUpType))
		{
			AbstractPowerUp powerUpInstance = mPowerUpTypeToInstanceMap[aPowerUpType];
			if (powerUpInstance != null)
			{
				return powerUpInstance.IsActive;
			}
		}
		return false;
	}

	public int GetRemainingSpinDuration(EPowerUpType aPowerUpType)
	{
		if (mPowerUpTypeToInstanceMap.ContainsKey(aPowerUpType))
		{
			return mPowerUpTypeToInstanceMap[aPowerUpType].DurationRemaining;
		}
		return 0;
	}

	public int GetRemainingQuantity(EPowerUpType aPowerUpType)
	{
		if (mPowerUpTypeToInstanceMap.ContainsKey(aPowerUpType))
		{
			return mPowerUpTypeToInstanceMap[aPowerUpType].RemainingQuantity;
		}
		return 0;
	}

	/// <summary>
	/// Returns true only for an immediate activation from stock; the shop path returns false even
	/// if a purchase later activates, which OnPowerUpActivated reports.
	/// </summary>
	public bool UsePowerUp(EPowerUpType aPowerUpType, GameObject aGameObject, Camera aCamera)
	{
		if (mPendingShopPopup != null)
		{
			return false;
		}

		if (!mPowerUpTypeToInstanceMap.ContainsKey(aPowerUpType))
		{
			return false;
		}

		if (mPowerUpTypeToInstanceMap[aPowerUpType].IsActive)
		{
			return false;
		}

		int remainingQuantity = mPowerUpTypeToInstanceMap[aPowerUpType].RemainingQuantity;
		if (remainingQuantity > 0)
		{
			mPowerUpTypeToInstanceMap[aPowerUpType].Activate();

			LogPowerUpUsage(aPowerUpType);

			switch (aPowerUpType)
			{
				case EPowerUpType.SlingoVision:
					GameStatsController.Instance.AddStat(GameStatsController.EGameStat.POWERUP_SLINGOVISION, 1);
					MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.PowerupSelectVision);
					break;
				case EPowerUpType.BlastTile:
					GameStatsController.Instance.AddStat(GameStatsController.EGameStat.POWERUP_BLASTTILE, 1);
					MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.PowerupSelectVision);
					break;
				case EPowerUpType.PointMultiplier:
					GameStatsController.Instance.AddStat(GameStatsController.EGameStat.POWERUP_POINTMULTIPLIER, 1);
					MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.PowerupSelectMultiplier);
					break;
				case EPowerUpType.InstaSlingo:
					GameStatsController.Instance.AddStat(GameStatsController.EGameStat.POWERUP_INSTASLINGO, 1);
					MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.PowerupSelectStars);
					break;
			}
			return true;
		}
		else
		{
			// Out of stock during a tutorial, the request is dropped with no popup.
			if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress)
			{
				return false;
			}

			// Tutorials stay blocked until OnShopPowerUpPopupClosed clears this.
			MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
			MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.PurchaseRequest);

			// The timer pauses only if running, but the close callback always resumes it.
			if (GameTimerController.Instance.GameTimer.IsRunning)
			{
				GameTimerController.Instance.Pause();
			}
			
			// Report store open event
			String storeName = "PowerUpShop";
			Dictionary<string, object> data = VELNOROHandler.GetSharedExtensionData();
			data.Add("store_name", storeName);
			data.Add("round_id", MatchLauncher.CurrentMatchId);
			data.Add("lack_of_funds", "0");
			
			MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.StoreOpen, storeName, "-", "-", data);

			mPendingShopPopup = new ShopPowerUpPopupData();
			mPendingShopPopup.PowerUpType = aPowerUpType;
			mPendingShopPopup.ShopLocation = EInGameShopLocation.MatchScreen;
			// The caller's camera turns the icon's world position into screen coordinates for the
			// popup.
			mPendingShopPopup.IconPosition = aCamera.WorldToScreenPoint(aGameObject.transform.position);
			mPendingShopPopup.PopupClosedCallback = OnShopPowerUpPopupClosed;
			MonoSingleton<PopupManager>.Instance.ShowPopup(mPendingShopPopup);

			mGridController.ShowPauseOverlay();
		}

		return false;
	}

	private void LogPowerUpUsage(EPowerUpType powerup)
	{
		// The match id is both the round_id field and the event's second argument; the quantity is
		// always 1.
		String stageId = MatchLauncher.CurrentMatchId.ToString();

		Dictionary<string, object> data = VELNOROHandler.GetSharedExtensionData();
		data.Add("round_id", stageId);
		data.Add("powerup_name", powerup.ToString());
		data.Add("quantity", 1);

		MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.PowerUpUsage, stageId, powerup.ToString(), "1",
			data);
	}

	/// <summary>
	/// Calls Spin on active power-ups in enum order.
	/// </summary>
	public void OnSpinTriggered()
	{
		for (int i = 0, maxCount = mPowerUpTypeList.Count; i < maxCount; ++i)
		{
			AbstractPowerUp powerup = mPowerUpTypeToInstanceMap[mPowerUpTypeList[i]];
			if (powerup.IsActive)
			{
				powerup.Spin();
			}
		}
	}

	public void OnSpinCompleted()
	{
		for (int i = 0, maxCount = mPowerUpTypeList.Count; i < maxCount; ++i)
		{
			AbstractPowerUp powerup = mPowerUpTypeToInstanceMap[mPowerUpTypeList[i]];
			if (powerup.IsActive)
			{
				powerup.SpinCompleted();
			}
		}
	}

	public void OnDaubTriggered(int aColumnIndex, int aLineIndex)
	{
		for (int i = 0, maxCount = mPowerUpTypeList.Count; i < maxCount; ++i)
		{
			AbstractPowerUp powerup = mPowerUpTypeToInstanceMap[mPowerUpTypeList[i]];
			if (powerup.IsActive)
			{
				powerup.CaseDaubed(aColumnIndex, aLineIndex);
			}
		}
	}

	public void OnReelUpdated(int aIndex)
	{
		for (int i = 0, maxCount = mPowerUpTypeList.Count; i < maxCount; ++i)
		{
			AbstractPowerUp powerup = mPowerUpTypeToInstanceMap[mPowerUpTypeList[i]];
			if (powerup.IsActive)
			{
				powerup.UpdateReel(aIndex);
			}
		}
	}

	public void OnCollapseCompleted()
	{
		// Guards against a call before Initialize.
		if (mPowerUpTypeList != null)
		{
			for (int i = 0, maxCount = mPowerUpTypeList.Count; i < maxCount; ++i)
			{
				EPowerUpType powerupType = mPowerUpTypeList[i];
				if (mPowerUpTypeToInstanceMap.ContainsKey(powerupType))
				{
					AbstractPowerUp powerUpInstance = mPowerUpTypeToInstanceMap[powerupType];
					if (powerUpInstance != null)
					{
						if (powerUpInstance.IsActive)
						{
							powerUpInstance.Collapse();
						}
					}
				}
			}
		}
	}

	private void OnNewAnimationEvent(AbstractAnimation aAnimation)
	{
		if (OnNewAnimation != null)
		{
			OnNewAnimation(aAnimation);
		}
	}

	/// <summary>
	/// Runs once per popup and clears the pending state, so UsePowerUp accepts requests again.
	/// </summary>
	private void OnShopPowerUpPopupClosed(EPopupResult aPopupResult)
	{
		MonoSingleton<FtueModule>.Instance.BlockTutorial = false;

		if (aPopupResult == EPopupResult.Okay)
		{
			// Inventory is read again because the popup may have changed it; a quantity of zero
			// shows a generic error.
			int quantity = MonoSingleton<InventoryModule>.Instance.PowerUps.GetPowerUpQuantity(
				mPendingShopPopup.PowerUpType);
			if (quantity > 0)
			{
				// Syncing before Activate lets OnPreConsume decrement the bought stock; buying 3
				// leaves 2. This path skips usage logging and stats.
				mPowerUpTypeToInstanceMap[mPendingShopPopup.PowerUpType].UpdateQuantity(quantity);
				mPowerUpTypeToInstanceMap[mPendingShopPopup.PowerUpType].Activate();
				if (OnPowerUpActivated != null)
				{
					OnPowerUpActivated(mPendingShopPopup.PowerUpType);
				}
			}
			else
			{
				MonoSingleton<PopupManager>.Instance.DisplayGenericError();
			}
		}

		mGridController.HidePauseOverlay();

		GameTimerController.Instance.Resume();
		mPendingShopPopup = null;
	}
}
