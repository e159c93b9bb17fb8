/// <summary>
/// Match modifier that pairs its type with a float value fixed at construction.
/// </summary>
public class NumericMatchModifier : AbstractMatchModifier
{
    private float mValue;
	
    public NumericMatchModifier(EMatchModifierType aMatchModifierType, float aValue) : base(aMatchModifierType)
    {
        mValue = aValue;
    }
	
	public float Value
	{
		get { return mValue; }
	}
}
