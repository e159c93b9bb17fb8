namespace BelmeZa
{
    /// <summary>Bounds class behaviour that always clamps taking into account a fixed max and min</summary>
    public class FixedBoundsClampBehaviour : AbstractClampBehaviour
    {
        
    }
}
