/*
 * Keeps the signed-in user's coins, experience and power-up counts, fills them from the server's
 * inventory response, and offers level math built on ExperienceTable. The AbstractModule hooks
 * create the power-up collection when the module is ready, rebuild the experience table when
 * templates update, and reset the inventory on sign-out. Server calls report results only through
 * OnUserInventoryFetched and OnPowerUpConsumed, while local changes raise OnCurrencyAmountChanged
 * and OnPowerupAmountChanged. Coins and experience stay null until a fetch succeeds with those
 * items, so the add, reduce and set methods need a prior fetch.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using BelmeZa;

using com.garrarel.slingo.templates;


public class InventoryModule : AbstractModule<InventoryModule>
{
    private UserCurrency            mUserCoins;
    private UserExperience          mUserExperience;
    private PowerUpCollection      mUserPowerUpCollection;
    private ExperienceTable         mExperienceTable;

    public event Action<EInventoryErrorCode> OnUserInventoryFetched;
    public event Action<EInventoryErrorCode> OnPowerUpConsumed;

    public event Action OnCurrencyAmountChanged;
    public event Action OnPowerupAmountChanged;

	public InventoryModule()
	{
	}


    protected override void HandleModuleReady()
    {
        this.CreateUserPowerUps();
    }

    protected override void HandleTemplateFilesUpdated()
    {
        this.CreateExperienceTable();
    }


    /// <summary>
    /// Coins and experience become null, so level lookups fall back to level 1 and coin or
    /// experience changes hit a null reference until the next fetch. Power-ups stay registered with
    /// zero quantities.
    /// </summary>
    protected override void HandleUserSignedOut()
    {
        this.mUserCoins = null;
        this.mUserExperience = null;
        this.mUserPowerUpCollection.Clear();
    }

    public IUserCurrency UserCoins
    {
        get
        {
            return this.mUserCoins;
        }
    }

    public IUserExperience UserExperience
    {
        get
        {
            return this.mUserExperience;
        }
    }

    public IPowerUpCollection PowerUps
    {
        get
        {
            return this.mUserPowerUpCollection;
        }
    }

    #region Server call ---

    public void FetchUserInventory()
    {
        GetUserInventoryRequest aRequest = new GetUserInventoryRequest();
        ServerComManager.Instance.Request<GetUserInventoryResponse>(aRequest, this.OnGetUserInventoryResponse);
    }



    private void OnGetUserInventoryResponse(GetUserInventoryResponse aServerResponse)
    {
        // A failed transport and a non-success status both report InventoryNotFetched; only
        // Success parses the items.
        if (!aServerResponse.IsSuccess)
        {
            this.NotifyUserInventoryFetched(EInventoryErrorCode.InventoryNotFetched);
            return;
        }

        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:
                {
                    // Parsing comes before the notification so that subscribers read the new
                    // values.
                    this.ParseUserInventory(aServerResponse.ItemsList);
                    this.NotifyUserInventoryFetched(EInventoryErrorCode.Success);
                }
                break;

            case EResponseStatusCode.InventoryNotFound:
            default:
                {
                    this.NotifyUserInventoryFetched(EInventoryErrorCode.InventoryNotFetched);
                }
                break;
        }
    }


    private void ParseUserInventory(List<InventoryItem> aInventoryItemList)
    {
        for (int aIndex = 0, aCount = aInventoryItemList.Count; aIndex < aCount; ++aIndex)
        {
            InventoryItem aInventoryItem = aInventoryItemList[aIndex];

            // Items with any other template id are skipped.
            switch (aInventoryItem.ItemTemplateId)
            {
                case EItemTemplateId.RINGO:
                    {
                        // Each RINGO item replaces the currency object rather than adding to it,
                        // and XP below works the same way.
                        this.mUserCoins 
                            = new UserCurrency(ECurrencyType.Coins, aInventoryItem.Quantity);

                        RaiseCurrencyAmountChanged();
                    }
                    break;

                case EItemTemplateId.XP:
                    {
                        this.mUserExperience
                            = new UserExperience(EExperienceType.Level, aInventoryItem.Quantity);
                    }
                    break;

                case EItemTemplateId.SLINGO_VISION:
                case EItemTemplateId.CHERUBS_ARROWS:
                case EItemTemplateId.DEVILS_LUCK:
                case EItemTemplateId.INSTANT_SLINGO:
                {
                    // The collection casts the item template id to EPowerUpType, so these ids must
                    // share numeric values with their power-up types.
                    this.mUserPowerUpCollection.SetQuantity(aInventoryItem.ItemTemplateId, aInventoryItem.Quantity);
                    RaisePowerupAmountChanged();   
                }
                break;
            }
        }

        if (EnvironmentUtil.IsDebugEnvironment)
        {
            Logger.Log(ELogCategory.Inventory, "   >>> User Currency: " + this.mUserCoins, ELogLevel.Info);
            Logger.Log(ELogCategory.Inventory, "   >>> User Experience: " + this.mUserExperience, ELogLevel.Info);
            Logger.Log(ELogCategory.Inventory, "   >>> User Power-ups: " + this.mUserPowerUpCollection, ELogLevel.Info);
        }
    }

    private void NotifyUserInventoryFetched(EInventoryErrorCode aErrorCode)
    {
        if (this.OnUserInventoryFetched != null)
        {
            this.OnUserInventoryFetched(aErrorCode);
        }
    }
    #endregion



    public void ConsumePowerUpInInventory(EPowerUpType aPowerUpType, int aQuantity = 1)
    {
        this.mUserPowerUpCollection.ConsumePowerUp(aPowerUpType, aQuantity);
    }


    public void ConsumePowerUp(EPowerUpType aPowerUpType)
    {
        // Prepare the information about the power-ups to consume in the inventory...
        InventoryItem aInventoryItem = new InventoryItem();
        // Relies on EPowerUpType and EItemTemplateId having matching numeric values for power-ups.
        aInventoryItem.ItemTemplateId = (EItemTemplateId)aPowerUpType;
        aInventoryItem.Quantity = 1;

        List<InventoryItem> aInventoryItemList = new List<InventoryItem>();
        aInventoryItemList.Add(aInventoryItem);

        this.ConsumePowerUp(aInventoryItemList);
    }
    
    /// <summary>
    /// Sends the whole list as one request. Neither this method nor its response handler changes
    /// local quantities; ConsumePowerUpInInventory does that.
    /// </summary>
    public void ConsumePowerUp(List<InventoryItem> aInventoryItemList)
    {
        ConsumePowerUpRequest aRequest = new ConsumePowerUpRequest();
        aRequest.PowerUpTemplateId = aInventoryItemList;
        ServerComManager.Instance.Request<ConsumePowerUpResponse>(aRequest, this.OnConsumePowerUpResponse);
    }


    /// <summary>
    /// Every outcome ends in exactly one OnPowerUpConsumed notification: Success, NoPowerUpLeft, or
    /// PowerUpNotConsumed for a failed call and for any other status.
    /// </summary>
    private void OnConsumePowerUpResponse(ConsumePowerUpResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            Logger.Log(ELogCategory.Inventory, "Power-up could not be consumed successfully (server call failed).", ELogLevel.Error);
            this.NotifyPowerUpConsumed(EInventoryErrorCode.PowerUpNotConsumed);
            return;
        }

        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:
                {
                    Logger.Log(ELogCategory.Inventory, "Power-up consumed successfully.", ELogLevel.Info);
                    this.NotifyPowerUpConsumed(EInventoryErrorCode.Success);
                }
                break;

            case EResponseStatusCode.NoPowerUpLeft:
                {
                    Logger.Log(ELogCategory.Inventory, "No more power-up in inventory, set the local inventory to 0.", ELogLevel.Error);
                    this.NotifyPowerUpConsumed(EInventoryErrorCode.NoPowerUpLeft);
                }
                break;

            case EResponseStatusCode.ItemNotAPowerUp:
            default:
                {
                    Logger.Log(ELogCategory.Inventory, "Power-up could not be consumed successfully (error = " + aServerResponse.StatusCode + ").", ELogLevel.Error);
                    this.NotifyPowerUpConsumed(EInventoryErrorCode.PowerUpNotConsumed);
                }
                break;
        }
        
    }
    
    private void NotifyPowerUpConsumed(EInventoryErrorCode aErrorCode)
    {
        if (this.OnPowerUpConsumed != null)
        {
            // An event with no subscribers is null, hence the check before raising it here and in
            // the other raise helpers.
            this.OnPowerUpConsumed(aErrorCode);
        }
    }


    /// <summary>
    /// A null list is ignored, and each item is added with the same source label for logging.
    /// </summary>
    public void AddInventoryItems(List<InventoryItem> aInventoryItemList, string source)
    {
        if (aInventoryItemList == null)
        {
            return;
        }

        for (int aIndex = 0, aCount = aInventoryItemList.Count; aIndex < aCount; ++aIndex)
        {
            this.AddInventoryItem(aInventoryItemList[aIndex], source);
        }
    }

    public void AddInventoryItem(InventoryItem aInventoryItem, string source)
    {
        // Quantities go through Add, which ignores negative amounts. XP changes raise no event,
        // and unlisted template ids are ignored.
        switch (aInventoryItem.ItemTemplateId)
        {
            case EItemTemplateId.RINGO:
                {
                    // Needs mUserCoins from a prior fetch.
                    this.mUserCoins.Add(aInventoryItem.Quantity);
                    BelmeZa.MonoSingleton<AdModule>.Instance.PellaNoBI.LogRingosAdded(aInventoryItem.ItemTemplateId, aInventoryItem.Quantity, source);
                    this.RaiseCurrencyAmountChanged();
                }
                break;

            case EItemTemplateId.XP:
                {
                    this.mUserExperience.Add(aInventoryItem.Quantity);
                }
                break;

            case EItemTemplateId.SLINGO_VISION:
            case EItemTemplateId.CHERUBS_ARROWS:
            case EItemTemplateId.DEVILS_LUCK:
            case EItemTemplateId.INSTANT_SLINGO:
                {
                    this.mUserPowerUpCollection.AddQuantity(aInventoryItem.ItemTemplateId, aInventoryItem.Quantity);
                    BelmeZa.MonoSingleton<AdModule>.Instance.PellaNoBI.LogPowerUpAdded(aInventoryItem.ItemTemplateId, aInventoryItem.Quantity, source);
                    RaisePowerupAmountChanged();
                }
                break;
        }

    }


    /// <summary>
    /// Only RINGO items are deducted. Substract throws InvalidOperationException when the amount
    /// exceeds the balance, and the change event is then not raised.
    /// </summary>
    public void ReduceCurrency(InventoryItem aInventoryItem)
    {
		if (aInventoryItem == null)
		{
			return;
		}

		if (aInventoryItem.ItemTemplateId == EItemTemplateId.RINGO)
        {
            this.mUserCoins.Substract(aInventoryItem.Quantity);
            this.RaiseCurrencyAmountChanged();
        }
    }

	
	public void ReduceCurrency(ECurrencyType aCurrencyType, int aQuantity)
	{
		if (aCurrencyType == ECurrencyType.Coins)
		{
			this.mUserCoins.Substract(aQuantity);
			this.RaiseCurrencyAmountChanged();
		}
	}


	/// <summary>
	/// Falls back to level 1 until both the experience and the table exist.
	/// </summary>
	public int GetUserLevel()
	{
		if (this.mUserExperience != null && this.mExperienceTable != null)
		{
			return this.mExperienceTable.GetLevelFromExperience(this.mUserExperience.Quantity);
		}

		return 1;
	}


	/// <summary>
	/// Returns 0 at the highest level, and needs the table to be built.
	/// </summary>
	public int GetTotalExperienceAtNextLevel()
	{
		int aUserLevel = this.GetUserLevel();
		return this.mExperienceTable.GetLevelUpperLimit(aUserLevel);
	}


	public int GetExperienceMissingForLevelUp()
	{
		int aNextLevelUpperLimit = this.GetTotalExperienceAtNextLevel();

		if (aNextLevelUpperLimit == 0)
		{
			return 0;
		}

		// With step 50000 and 70000 experience the user is at level 2 with upper limit 100000, so
		// 30000 are missing.
		return aNextLevelUpperLimit - this.mUserExperience.Quantity;
	}
	

	/// <summary>
	/// Share of the current level's range that is filled, optionally including aNewExperience as a
	/// preview; the max-level case returns 1.
	/// </summary>
	public float GetCurrentExperienceRatio(int aNewExperience = 0)
	{
		int aNextLevelUpperLimit = this.GetTotalExperienceAtNextLevel();

		if (aNextLevelUpperLimit == 0)
		{
			return 1.0f;
		}

		if (this.mExperienceTable != null && this.mUserExperience != null)
		{
			int aUserLevel = this.GetUserLevel();

			int aLowerLimit = this.mExperienceTable.GetLevelLowerLimit(aUserLevel);

			int aAreaTotal = aNextLevelUpperLimit - aLowerLimit;
			// With 70000 experience at level 2 (range 50000 to 100000) the ratio is 20000 / 50000
			// = 0.4, or 0.6 with aNewExperience 10000. It can pass 1 when the preview crosses the
			// next threshold.
			int aExperienceTotal = this.mUserExperience.Quantity - aLowerLimit + aNewExperience;

			// Multiplying by 1.0f makes this a float division instead of an integer one.
			return (1.0f * aExperienceTotal / aAreaTotal);
		}

		return 1.0f;
	}

    public bool IsUserAtHighestLevel
    {
        get
        {
            int aUserLevel = this.GetUserLevel();
            return aUserLevel == this.mExperienceTable.HighestLevel;
        }
    }

    public int GetHighestLevel
    {
        get
        {
            return this.mExperienceTable.HighestLevel;
        }
    }

    public int GetLevelFromExperience(int aExperience)
    {
        return this.mExperienceTable.GetLevelFromExperience(aExperience);
    }


	#region Inventory Manipulation ---

	public void SetUserCoins(int aQuantity)
	{
		this.mUserCoins.SetQuantity(aQuantity);
		this.RaiseCurrencyAmountChanged();
	}

	public void SetUserExperience(int aQuantity)
	{
		// No change event is raised for experience, unlike coins.
		this.mUserExperience.SetQuantity(aQuantity);
	}

	public void SetUserPowerUp(EPowerUpType aPowerUpType, int aQuantity)
	{
		// The id is cast to EItemTemplateId here and back to EPowerUpType inside the collection;
		// no power-up change event is raised.
		this.mUserPowerUpCollection.SetQuantity((EItemTemplateId)aPowerUpType, aQuantity);
	}
	#endregion



	#region Private ---

	private void CreateUserPowerUps()
	{
		this.mUserPowerUpCollection = new PowerUpCollection();

		// One PowerUp is registered per enum value, and the new collection replaces any earlier
		// one together with its counts.
		EPowerUpType[] aPowerUpTypeList = (EPowerUpType[])System.Enum.GetValues(typeof(EPowerUpType));

		for (int aIndex = 0, aCount = aPowerUpTypeList.Length; aIndex < aCount; ++aIndex)
		{
			PowerUp aPowerUp = new PowerUp(aPowerUpTypeList[aIndex]);
			this.mUserPowerUpCollection.RegisterPowerUp(aPowerUp);
		}
	}

	private void CreateExperienceTable()
	{
        // Uses the first LevelConfig template: maxLevel becomes the table's level count and
        // stepPerLevel the base gap.
        LevelConfig aLevelConfig = TemplateManagerExtensions.GetFirstTemplate<LevelConfig>(allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance);
		this.mExperienceTable = new ExperienceTable(aLevelConfig.maxLevel, aLevelConfig.stepPerLevel);
		this.mExperienceTable.Initialize();
	}
	#endregion

    private void RaiseCurrencyAmountChanged()
    {
        if (OnCurrencyAmountChanged != null)
        {
            OnCurrencyAmountChanged();
        }

        // After the local subscribers run, the new coin balance is pushed as the "ringos" user
        // attribute through NotificationModule; the balance is read through the InventoryModule
        // singleton instance.
        NotificationModule aNotificationModule = BelmeZa.MonoSingleton<NotificationModule>.Instance;
        Dictionary<string, string> aSwrvUpdate = new Dictionary<string, string>();
        aSwrvUpdate.Add("ringos", BelmeZa.MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity.ToString());
        aNotificationModule.SendSwrveUserUpdate(aSwrvUpdate);
    }

    private void RaisePowerupAmountChanged()
    {
        if (OnPowerupAmountChanged != null)
        {
            OnPowerupAmountChanged();
        }
    }
}
