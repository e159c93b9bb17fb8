/*
 * Holds one power-up type and its count. Add ignores negative amounts, Consume subtracts but never
 * goes below zero, and SetQuantity writes any value without checks.
 */
using BelmeZa;

public class PowerUp : IPowerUp
{
	private EPowerUpType mPowerUpType;
	private int mQuantity;
	
	public PowerUp(EPowerUpType aPowerUpType, int aQuantity = 0)
	{
		mPowerUpType = aPowerUpType;
		mQuantity = aQuantity;
	}

	public EPowerUpType PowerUpType
	{
		get { return mPowerUpType; }
	}
	
	public int Quantity
	{
		get { return mQuantity; }
	}
	
	public void Add(int aQuantity)
	{
		if (aQuantity < 0)
		{
			return;
		}

		mQuantity += aQuantity;
	}
	
	public void Consume(int aQuantity = 1)
	{
		if (mQuantity > 0)
		{
			// Example: quantity 2 and Consume(5) leaves 0. The error is logged, and nothing
			// changed, only when the quantity is already 0.
			mQuantity -= aQuantity;

			if (mQuantity < 0)
				mQuantity = 0;
		}
		else
		{
			Logger.Log(ELogCategory.Purchase, "Power-up: Cannot consume '1' from the available quantity '0'", ELogLevel.Error);
			return;
		}
	}
	
	public void SetQuantity(int aQuantity)
	{
		mQuantity = aQuantity;
	}
	
	public override string ToString()
	{
		// Outside debug environments, only the default type name is returned.
		if (!EnvironmentUtil.IsDebugEnvironment)
			return base.ToString();
		else
			return string.Format("[PowerUp PowerUpType: {0}, Quantity: {1}]", PowerUpType, Quantity);
	}
}
