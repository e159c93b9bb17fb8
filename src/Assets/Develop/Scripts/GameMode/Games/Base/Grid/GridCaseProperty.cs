// properties of one case of the grid: void cell, blocker pattern and blast tile
public class GridCaseProperty
{
    #region PUBLIC FIELDS

    // the case can't be used anymore
    public bool IsVoidCell;

    // the case is covered by a blocker pattern
    public bool IsPattern;

    #endregion

    #region PRIVATE FIELDS

    // blast tiles set on the case
    private EBlastTile mBlastValue;

    #endregion

    #region PUBLIC METHODS

    // blast tiles set on the case
    public EBlastTile BlastValue
    {
        get { return mBlastValue; }
    }

    // true if the case holds a blast tile
    public bool IsBlastTile
    {
        get { return mBlastValue != EBlastTile.None; }
    }

    // a void cell stays in place when the grid collapses
    public bool IsCollapsePossible
    {
        get { return !IsVoidCell; }
    }

    // add a blast tile on the case
    public void Set(EBlastTile aBlastTile)
    {
        mBlastValue |= aBlastTile;
    }

    // true if the blast tile is set on the case
    public bool IsSet(EBlastTile aBlastTile)
    {
        return (mBlastValue & aBlastTile) != 0;
    }

    // remove all blast tiles of the case
    public void ResetBlast()
    {
        mBlastValue = EBlastTile.None;
    }

    // create a copy of the property
    public GridCaseProperty Clone()
    {
        GridCaseProperty lProperty = new GridCaseProperty();
        lProperty.IsVoidCell = IsVoidCell;
        lProperty.IsPattern = IsPattern;
        lProperty.mBlastValue = mBlastValue;
        return lProperty;
    }

    #endregion
}
