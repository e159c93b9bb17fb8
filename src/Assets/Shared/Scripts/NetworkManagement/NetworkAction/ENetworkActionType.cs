/// <summary>
/// Byte-backed network events: ConnectionLost 0, HotReloading 1 and MaintenanceIncoming 2.
/// </summary>
public enum ENetworkActionType : byte
{
    ConnectionLost,
    HotReloading,
    MaintenanceIncoming,
}
