using System;
using com.garrarel.slingo.templates;
using allalor.common.patterns;
using static GameData;
using com.garrarel.snowstorm.template;

/// <summary>
/// This is the main ReelDrop implementation.
/// It first rolls a symbol set (numbers or specials), then rolls a symbol inside that set.
/// </summary>
public class ReelDrop : IWeightedReelDrop
{
    /// <summary>
    /// Index 0 is the number set and index 1 the special set; TotalWeight and the special-weight
    /// methods rely on this order.
    /// </summary>
    public SymbolSet[] mReelDrop;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ReelDrop()
    {
        // Set up overall weighted ReelDrop.
        mReelDrop = new SymbolSet[2];
        ReelMathConfig lSetting = null;

        PlayerProfile lUserProfile = ProfileModule.Instance.UserProfile;
        // A player who has sent no match or received at most one uses the npc math config.
        if (lUserProfile.MatchesSent == 0 || lUserProfile.MatchesReceived <= 1)
        {
            lSetting = Singleton<TemplateManager>.Instance.GetFirstTemplate<ReelMathConfig>().npc;
        }
        else
        {
            lSetting = Singleton<TemplateManager>.Instance.GetFirstTemplate<ReelMathConfig>();
        }
        SymbolSet lNumberSet = new SymbolSet();
        lNumberSet.mName = "Number";
        lNumberSet.mWeigth = (float)lSetting.numberSetWeight;
        // Numbers 1 to 15, all with weight 1, so each is equally likely within the set.
        lNumberSet.mSymbolList = new SymbolWeight[15];

        SymbolWeight lSymbol;
        // Populate numbers.
        for (int i = 0; i < 15; ++i)
        {
            lSymbol = new SymbolWeight();
            lSymbol.mWeigth = 1.0f;
            lSymbol.mSymbol = i + 1;
            lNumberSet.mSymbolList[i] = lSymbol;
        }
        mReelDrop[0] = lNumberSet;

        // Special set.
        SymbolSet lSpecialSet = new SymbolSet();
        lSpecialSet.mName = "Special";
        lSpecialSet.mWeigth = (float)lSetting.specialSetWeight;
        // Eight slots for the eight AddSpecial calls below.
        lSpecialSet.mSymbolList = new SymbolWeight[8];

        // Joker / SuperJoker.
        lSpecialSet.AddSpecial(EReelSpecialTile.Joker, lSetting.jokerWeight);
        lSpecialSet.AddSpecial(EReelSpecialTile.SuperJoker, lSetting.superJokerWeight);

        // Freebee.
        lSpecialSet.AddSpecial(EReelSpecialTile.Bomb, lSetting.bombWeight);
        lSpecialSet.AddSpecial(EReelSpecialTile.Rocket, lSetting.rocketWeight);

        // Timer Bonus.
        lSpecialSet.AddSpecial(EReelSpecialTile.TimeAdd, lSetting.timeAddWeight);
        lSpecialSet.AddSpecial(EReelSpecialTile.TimeSubstract, lSetting.timeSubstractWeight);
        lSpecialSet.AddSpecial(EReelSpecialTile.TimePause, lSetting.timePauseWeight);

        // Reel Lock.
        lSpecialSet.AddSpecial(EReelSpecialTile.ReelLock, lSetting.reelLockWeight);

        mReelDrop[1] = lSpecialSet;
    }

    public void Destroy()
    {
        mReelDrop = null;
    }

    /// <summary>
    /// Rolls one case for the current Reel (specified).
    /// The process is supposed to be, 
    ///		1/ roll all categories (Number or Special). This results into a SymbolSet.
    ///		2/ Roll on the table that matches the SymbolSet.
    /// </summary>
    /// <param name="aColumnIndex">Identity of the column.</param>
    public ReelResult GetRandomReel(int aColumnIndex)
    {
        // First defines the category of the SymbolSet to roll onto.
        int lSet = RollWeightedList(mReelDrop, TotalWeight());

        // Rolls in the selected SymbolSet to generate a symbol.
        SymbolSet lSetList = mReelDrop[lSet];
        // The weight is recomputed on every roll so changes from AddSpecialWeight or
        // RemoveSpecialWeight apply immediately.
        int lCase = RollWeightedList(lSetList.mSymbolList, GetSetWeight(lSet));
        SymbolWeight lSymbol = lSetList.mSymbolList[lCase];
        string lData = lSetList.mName;
        int lSymbolData = lSymbol.mSymbol;

        // Adapts the number on the case based on the line ID.
        if (lData == "Number")
        {
            // Each column gets its own block of 15. Column 2 with symbol 7 gives 37, so column c
            // spans 15c+1 to 15c+15.
            lSymbolData += 15 * aColumnIndex;
        }

        // Generates the symbol.
        ReelResult lResult = new ReelResult(lData, lSymbolData);
        return lResult;
    }
	
    /// <summary>
    /// Adds additional weight to a special case, and substract it from
    /// the others.
    /// </summary>
    /// <param name="aPercentModifier"></param>
    /// <param name="aTile"></param>
    public void AddSpecialWeight(float aPercentModifier, EReelSpecialTile aTile)
    {
        SymbolSet lSet = mReelDrop[1];
        float lTotal = GetSetWeight(1);
        // The tile's enum value is used as its slot index in the special set.
        float lSpecialWeight = lSet.mSymbolList[(int)aTile].Weigth;
        float lNewSpecialWeight = lSpecialWeight * (1.0f + aPercentModifier);
        // The delta is chosen so the set total stays the same. Total 10, tile 2, modifier 0.5:
        // tile becomes 3, delta 1/8, and the other 8 shrink by 12.5% to 7, so the total is still
        // 10.
        float lWeightDelta = ((lNewSpecialWeight - lSpecialWeight) / (lTotal - lSpecialWeight));
        lSet.mSymbolList[(int)aTile].Weigth = lNewSpecialWeight;

        // All other weights go down.
        int lLength = lSet.mSymbolList.Length;
        for (int i = 0; i < lLength; ++i)
        {
            if (i == (int)aTile)
            {
                continue;
            }
            lSet.mSymbolList[i].Weigth -= (lWeightDelta * lSet.mSymbolList[i].Weigth);
        }
    }
	
	
    /// <summary>
    /// Removes additional weight to a special case, and add it to
    /// the others.
    /// </summary>
    /// <param name="aPercentModifier"></param>
    /// <param name="aTile"></param>
    public void RemoveSpecialWeight(float aPercentModifier, EReelSpecialTile aTile)
    {
        SymbolSet lSet = mReelDrop[1];
        float lTotal = GetSetWeight(1);
        float lSpecialWeight = lSet.mSymbolList[(int)aTile].Weigth;
        float lNewSpecialWeight = lSpecialWeight * (1.0f - aPercentModifier);
        // Mirror of AddSpecialWeight. Total 10, tile 4, modifier 0.5: tile becomes 2, delta 2/6,
        // and the other 6 grow by a third to 8, so the total is still 10.
        float lWeightDelta = ((lSpecialWeight - lNewSpecialWeight) / (lTotal - lSpecialWeight));
        lSet.mSymbolList[(int)aTile].Weigth = lNewSpecialWeight;

        // All other weights go up.
        int lLength = lSet.mSymbolList.Length;
        for (int i = 0; i < lLength; ++i)
        {
            if (i == (int)aTile)
            {
                continue;
            }
            lSet.mSymbolList[i].Weigth += (lWeightDelta * lSet.mSymbolList[i].Weigth);
        }
    }

    /// <summary>
    /// Returns the total weight of the SymbolSets.
    /// </summary>
    private float TotalWeight()
    {
        float lTotalWeight = 0;
        for (int i = 0; i < 2; ++i)
        {
            lTotalWeight += mReelDrop[i].mWeigth;
        }
        return lTotalWeight;
    }

    /// <summary>
    /// Returns the total weight of the SymbolWeights (cases).
    /// </summary>
    private float GetSetWeight(int aSetId)
    {
        float lTotalWeight = 0;
        // Ids of 2 or more give a total of 0.
        if (aSetId < 2)
        {
            int lLength = mReelDrop[aSetId].mSymbolList.Length;
            for (int i = 0; i < lLength; ++i)
            {
                lTotalWeight += mReelDrop[aSetId].mSymbolList[i].mWeigth;
            }
        }
        return lTotalWeight;
    }

    /// <summary>
    /// Rolls in a category or symbol.
    /// </summary>
    private int RollWeightedList(IWeigthData[] aWeightedList, float aTotalWeight)
    {
        float lWeight = 0;
        int lLength = aWeightedList.Length;
        // The roll lies in [0, total). The first index whose running sum reaches the roll wins, so
        // a roll of exactly 0 picks index 0 even if its weight is 0.
        float lRoll = ((float)CentralizedRandom.NextDouble() * aTotalWeight);
        for (int i = 0; i < lLength; ++i)
        {
            lWeight += aWeightedList[i].Weigth;
            if (lWeight >= lRoll)
            {
                return i;
            }
        }
        // Reached only when the summed weights fall short of the roll, i.e. aTotalWeight exceeds
        // the list's own sum.
        throw new Exception("Invalid weight encountered in Reel.RollWeightedList. Total weight: " + aTotalWeight + ", Roll: " + lRoll);
    }
}
