/// <summary>
/// Holds an experience type and an int amount. Add only raises the amount and ignores negative
/// values, while SetQuantity can lower it but also rejects negatives. InventoryModule creates a new
/// one on each inventory fetch and compares Quantity against the ExperienceTable thresholds.
/// </summary>
public class UserExperience : IUserExperience
{
	private EExperienceType mExperienceType;
	private int mQuantity;

	
	public UserExperience(EExperienceType aExperienceType, int aQuantity = 0)
	{
		this.mExperienceType = aExperienceType;
		this.mQuantity = aQuantity;
	}
	
	
	public EExperienceType ExperienceType
	{
		get
		{
			return this.mExperienceType;
		}
	}
	

	public int Quantity
	{
		get
		{
			return this.mQuantity;
		}
	}


    public void Add(int aQuantity)
	{
		if (aQuantity < 0)
		{
			return;
		}
		
		this.mQuantity += aQuantity;
	}


    public void SetQuantity(int aQuantity)
    {
        if (aQuantity < 0)
        {
            return;
        }

        this.mQuantity = aQuantity;
    }

    public override string ToString()
    {
        if (!EnvironmentUtil.IsDebugEnvironment)
        {
            return base.ToString();
        }

        return string.Format("[UserExperience ExperienceType: {0}, Quantity: {1}]"
            , ExperienceType, Quantity);
    }
}
