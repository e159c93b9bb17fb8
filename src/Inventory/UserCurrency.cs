/*
 * Holds one currency balance as an int. Add and Substract ignore negative amounts, and Substract
 * refuses to go below zero by throwing. SetQuantity overwrites the balance without any checks.
 */
using System;


public class UserCurrency : IUserCurrency
{
	private ECurrencyType mCurrencyType;
	private int mQuantity;

	
	public UserCurrency(ECurrencyType aCurrencyType, int aQuantity = 0)
	{
		this.mCurrencyType = aCurrencyType;
		this.mQuantity = aQuantity;
	}
	
	
	public ECurrencyType CurrencyType
	{
		get
		{
			return this.mCurrencyType;
		}
	}
	

	public int Quantity
	{
		get
		{
			return this.mQuantity;
		}
	}


    /// <summary>
    /// True when the amount does not exceed the balance, so 100 against a balance of 100 passes.
    /// </summary>
    public bool IsEnoughFund(int aQuantity)
	{
		if (aQuantity > this.mQuantity)
		{
			return false;
		}

		return true;
	}


    public void Add(int aQuantity)
	{
		if (aQuantity < 0)
		{
			return;
		}
		
		this.mQuantity += aQuantity;
	}


    public void Substract(int aQuantity)
	{
		if (aQuantity < 0)
		{
			return;
		}

		if (this.IsEnoughFund(aQuantity))
		{
			this.mQuantity -= aQuantity;
		}
		else
		{
			// The balance is left unchanged when this throws.
			throw new InvalidOperationException("Currency: Cannot substract '" + aQuantity + "' from the available quantity '" + this.mQuantity + "'");
		}
	}


	public void SetQuantity(int aQuantity)
	{
		this.mQuantity = aQuantity;

	}


    public override string ToString()
    {
        if (!EnvironmentUtil.IsDebugEnvironment)
        {
            return base.ToString();
        }

        return string.Format("[UserCurrency CurrencyType: {0}, Quantity: {1}]"
            , CurrencyType, Quantity);
    }
}
