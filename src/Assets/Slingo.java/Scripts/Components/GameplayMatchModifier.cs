/// <summary>
/// Concrete match modifier carrying only its type, with nothing added to the base class.
/// </summary>
public class GameplayMatchModifier : AbstractMatchModifier
{
    public GameplayMatchModifier(EMatchModifierType aMatchModifierType) : base(aMatchModifierType)
    {
    }
}
