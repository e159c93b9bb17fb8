/// <summary>
/// Base for match modifiers, holding an EMatchModifierType fixed at construction and exposing it
/// read-only.
/// </summary>
public abstract class AbstractMatchModifier
{
    private EMatchModifierType mMatchModifierType;

    public AbstractMatchModifier(EMatchModifierType aMatchModifierType)
    {
        mMatchModifierType = aMatchModifierType;
    }

    public EMatchModifierType MatchModifierType
    {
        get { return mMatchModifierType; }
    }
}
