/// <summary>
/// Draws a random unique value per column and accepts values returned to it.
/// </summary>
public interface IGridMatrix : IDestroyable
{
    int GetRandomUniqueGridValue(int aColumnIndex);
    void ReturnValueToMatrix(int aColumnIndex, int aValue);
}
