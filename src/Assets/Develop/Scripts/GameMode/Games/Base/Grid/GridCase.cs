// data of one case of the grid
public class GridCase
{
    #region PUBLIC FIELDS

    // number displayed on the case
    public int Value;

    // status of the case (clear, daubed, blocked)
    public EGridCaseStatus Status;

    // difficulty tier of the case
    public int Tier;

    #endregion

    #region PRIVATE FIELDS

    // all glows set on the case
    private EGlowType mGlow;

    #endregion

    #region PUBLIC METHODS

    // the glow to display: the strongest glow set on the case
    public EGlowType CurrentGlowType
    {
        get
        {
            for (int lGlow = 1 << 7; lGlow > 0; lGlow >>= 1)
            {
                if (((int)mGlow & lGlow) != 0)
                {
                    return (EGlowType)lGlow;
                }
            }
            return EGlowType.None;
        }
    }

    // add a glow on the case
    public void AddGlow(EGlowType aGlowType)
    {
        mGlow |= aGlowType;
    }

    // remove a glow from the case
    public void RemoveGlow(EGlowType aGlowType)
    {
        mGlow &= ~aGlowType;
    }

    // remove all glows, return true if the case had one
    public bool ResetGlow()
    {
        bool lHadGlow = mGlow != EGlowType.None;
        mGlow = EGlowType.None;
        return lHadGlow;
    }

    // copy the data of another case
    public void CopyFrom(GridCase aGridCase)
    {
        Value = aGridCase.Value;
        Status = aGridCase.Status;
        Tier = aGridCase.Tier;
        mGlow = aGridCase.mGlow;
    }

    // create a copy of the case
    public GridCase Clone()
    {
        GridCase lGridCase = new GridCase();
        lGridCase.CopyFrom(this);
        return lGridCase;
    }

    #endregion
}
