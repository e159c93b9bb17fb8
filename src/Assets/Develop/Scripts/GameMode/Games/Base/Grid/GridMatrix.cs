using System.Collections.Generic;

// pool of the numbers of each column: a number is on the grid only once
public class GridMatrix : IGridMatrix
{
    // numbers per column (1-15 for the first, 16-30 for the second...)
    private const int NUMBER_PER_COLUMN = 15;

    // numbers still available in each column
    private List<int>[] mAvailableValues;

    public GridMatrix()
    {
        mAvailableValues = new List<int>[5];
        for (int i = 0; i < 5; ++i)
        {
            mAvailableValues[i] = new List<int>(NUMBER_PER_COLUMN);
            for (int j = 1; j <= NUMBER_PER_COLUMN; ++j)
            {
                mAvailableValues[i].Add(j + (NUMBER_PER_COLUMN * i));
            }
        }
    }

    public void Destroy()
    {
        mAvailableValues = null;
    }

    // take a random number of the column out of the matrix
    public int GetRandomUniqueGridValue(int aColumnIndex)
    {
        List<int> lValues = mAvailableValues[aColumnIndex];
        int lIndex = CentralizedRandom.Next(lValues.Count);
        int lValue = lValues[lIndex];
        lValues.RemoveAt(lIndex);
        return lValue;
    }

    // give back a number to the column
    public void ReturnValueToMatrix(int aColumnIndex, int aValue)
    {
        if (!mAvailableValues[aColumnIndex].Contains(aValue))
        {
            mAvailableValues[aColumnIndex].Add(aValue);
        }
    }
}
