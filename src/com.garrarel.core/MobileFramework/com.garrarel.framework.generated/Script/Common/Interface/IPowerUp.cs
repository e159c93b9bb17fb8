/// <summary>
/// A power-up type paired with the quantity held.
/// </summary>
public interface IPowerUp
{
    EPowerUpType PowerUpType { get; }
    int Quantity { get; }
}
