/// <summary>
/// Produces a random reel result for a column and can be destroyed.
/// </summary>
public interface IReelDrop : IDestroyable
{
    GameData.ReelResult GetRandomReel(int aColumnIndex);
}
