/*
 * Holds the registered power-ups in a list and answers count lookups and changes by power-up type
 * or by item template id. Each lookup scans the list and takes the first match. For an
 * unregistered type it logs a warning and the change does nothing, while a quantity query gives 0.
 * Item template ids are cast straight to EPowerUpType, so both enums must share values for
 * power-ups.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Text;

public class PowerUpCollection : IPowerUpCollection
{
	private List<PowerUp> mPowerUpList = new List<PowerUp>();
	
	public PowerUpCollection()
	{
	}



	public bool IsPowerUpRegistered(EPowerUpType aPowerUpType)
	{
		for (int aIndex = 0, aCount = this.mPowerUpList.Count; aIndex < aCount; ++aIndex)
		{
			if (this.mPowerUpList[aIndex].PowerUpType == aPowerUpType)
			{
				return true;
			}
		}

		return false;
	}


    public int GetPowerUpQuantity(EPowerUpType aPowerUpType)
    {
        PowerUp aPowerUp = this.GetPowerUp(aPowerUpType);

        if (aPowerUp != null)
        {
            return aPowerUp.Quantity;
        }

        return 0;
    }

    /// <summary>
    /// Duplicates are found with List.Contains, which compares by PowerUp.Equals rather than by
    /// PowerUpType; IsPowerUpRegistered is the type-based check.
    /// </summary>
    public void RegisterPowerUp(PowerUp aPowerUp)
	{
		if (this.mPowerUpList.Contains(aPowerUp))
		{
			Logger.Log(ELogCategory.Utils, "Power-up '" + aPowerUp + "' already registered.", ELogLevel.Warning);
			return;
		}

		this.mPowerUpList.Add(aPowerUp);
	}


	public void AddQuantity(EPowerUpType aPowerUpType, int aQuantity)
	{
		PowerUp aPowerUp = this.GetPowerUp(aPowerUpType);

		if (aPowerUp != null)
		{
			aPowerUp.Add(aQuantity);
		}
	}

	public void AddQuantity(EItemTemplateId aItemTemplateId, int aQuantity)
	{
		PowerUp aPowerUp = this.GetPowerUp(aItemTemplateId);

		if (aPowerUp != null)
		{
			aPowerUp.Add(aQuantity);
		}
	}


	public void ConsumePowerUp(EPowerUpType aPowerUpType, int aQuantity = 1)
	{
		PowerUp aPowerUp = this.GetPowerUp(aPowerUpType);

		if (aPowerUp != null)
		{
			aPowerUp.Consume(aQuantity);
		}
	}


    public void SetQuantity(EItemTemplateId aItemTemplateId, int aQuantity)
    {
        PowerUp aPowerUp = this.GetPowerUp(aItemTemplateId);

        if (aPowerUp != null)
        {
            aPowerUp.SetQuantity(aQuantity);
        }
    }

    public void SetQuantity(EPowerUpType aPowerUpType, int aQuantity)
	{
		PowerUp aPowerUp = this.GetPowerUp(aPowerUpType);

		if (aPowerUp != null)
		{
			aPowerUp.SetQuantity(aQuantity);
		}
	}


    /// <summary>
    /// Zeroes every count but keeps the entries registered, so later lookups still succeed.
    /// </summary>
    public void Clear()
    {
        for (int aIndex = 0, aCount = this.mPowerUpList.Count; aIndex < aCount; ++aIndex)
        {
            mPowerUpList[aIndex].SetQuantity(0);
        }
    }


	private PowerUp GetPowerUp(EPowerUpType aPowerUpType)
	{
		for (int aIndex = 0, aCount = this.mPowerUpList.Count; aIndex < aCount; ++aIndex)
		{
			PowerUp aPowerUp = this.mPowerUpList[aIndex];

			if (aPowerUp.PowerUpType == aPowerUpType)
			{
				return aPowerUp;
			}
		}

		Logger.Log(ELogCategory.Inventory, "Power-up of type '" + aPowerUpType + "' not registered.", ELogLevel.Warning);

		return null;
	}
	
	
	private PowerUp GetPowerUp(EItemTemplateId aItemTemplateId)
	{
		for (int aIndex = 0, aCount = this.mPowerUpList.Count; aIndex < aCount; ++aIndex)
		{
			PowerUp aPowerUp = this.mPowerUpList[aIndex];
			
			if (aPowerUp.PowerUpType == (EPowerUpType)aItemTemplateId)
			{
				return aPowerUp;
			}
		}
		
		Logger.Log(ELogCategory.Inventory, "Power-up with item template id  '" + aItemTemplateId + "' not registered."
			, ELogLevel.Warning);
		
		return null;
	}

    /// <summary>
    /// Outside debug builds this falls back to the default type name; in debug builds the entries
    /// are joined with no separator.
    /// </summary>
    public override string ToString()
    {
        if (!EnvironmentUtil.IsDebugEnvironment)
        {
            return base.ToString();
        }

        StringBuilder aStringBuilder = new StringBuilder("[PowerUpCollection List:");

        for (int aIndex = 0, aCount = this.mPowerUpList.Count; aIndex < aCount; ++aIndex)
        {
            aStringBuilder.Append(this.mPowerUpList[aIndex].ToString());
        }

        aStringBuilder.Append("]");

        return aStringBuilder.ToString();
    }
	
}
