/// <summary>
/// Queries whether a power-up type is registered and its quantity.
/// </summary>
public interface IPowerUpCollection
{
    bool IsPowerUpRegistered(EPowerUpType aPowerUpType);
    int GetPowerUpQuantity(EPowerUpType aPowerUpType);
}
