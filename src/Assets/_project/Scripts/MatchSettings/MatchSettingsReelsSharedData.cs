using System.Collections.Generic;
using BelmeZa;
using ObreVik;

public class MatchSettingsReelsSharedData : IDestroyable
{
    private List<EMatchModifierType> mGameplayModifierList;
    private List<EMatchModifierType> mBonusModifierList;
    private List<EMatchModifierType> mNegativeModifierList;

    private Dictionary<EMatchSettingsReelStateAnim, RData> mAnimationRDataCache = new Dictionary<EMatchSettingsReelStateAnim, RData>();
    private Dictionary<EMatchModifierType, RData> mIconRDataCache = new Dictionary<EMatchModifierType, RData>();
	
	public MatchSettingsReelsSharedData()
    {
        mAnimationRDataCache = new Dictionary<EMatchSettingsReelStateAnim, RData>();
        mIconRDataCache = new Dictionary<EMatchModifierType, RData>();

        FillModifiersLists ();
    }
	
	public void Destroy()
    {   
        mAnimationRDataCache.Clear();
        mIconRDataCache.Clear();
	    
        mGameplayModifierList.Clear();
        mBonusModifierList.Clear();
        mNegativeModifierList.Clear();
	}

    private void FillModifiersLists ()
    {
        mGameplayModifierList = new List<EMatchModifierType>();
        mGameplayModifierList.Add(EMatchModifierType.perk_1x_multiplier);
        mGameplayModifierList.Add(EMatchModifierType.perk_3x_cells);
        mGameplayModifierList.Add(EMatchModifierType.perk_5x_cells);
        mGameplayModifierList.Add(EMatchModifierType.perk_blast_cells);
        mGameplayModifierList.Add(EMatchModifierType.perk_instant_bingo);
        
        mBonusModifierList = new List<EMatchModifierType>();
        mBonusModifierList.Add(EMatchModifierType.joker_diversify);
        mBonusModifierList.Add(EMatchModifierType.joker_superdiversify);
        mBonusModifierList.Add(EMatchModifierType.bonus_raining_cents);
        mBonusModifierList.Add(EMatchModifierType.bonus_double_cells);
        mBonusModifierList.Add(EMatchModifierType.bonus_boost_meter);
        mBonusModifierList.Add(EMatchModifierType.bonus_difficult_challenge);
        mBonusModifierList.Add(EMatchModifierType.bonus_easy_challenge);
        
        mNegativeModifierList = new List<EMatchModifierType>();
        mNegativeModifierList.Add(EMatchModifierType.devilkin);
        mNegativeModifierList.Add(EMatchModifierType.bomb);
        mNegativeModifierList.Add(EMatchModifierType.cleaning_arrow);
        mNegativeModifierList.Add(EMatchModifierType.time_reduction);
        mNegativeModifierList.Add(EMatchModifierType.timebomb_1);
        mNegativeModifierList.Add(EMatchModifierType.timebomb_2);
        mNegativeModifierList.Add(EMatchModifierType.timebomb_3);
    }
    
    public List<EMatchModifierType> GameplayModifierList {
        get { return this.mGameplayModifierList; }
    }

    public List<EMatchModifierType> BonusModifierList {
        get { return this.mBonusModifierList; }
    }

    public List<EMatchModifierType> NegativeModifierList {
        get { return this.mNegativeModifierList; }
    }

    public RData GetAnimationRData(EMatchSettingsReelStateAnim aAnimation)
    {
        if (mAnimationRDataCache.ContainsKey(aAnimation))
        {
            return mAnimationRDataCache[aAnimation];
        }
        AnimRDataAttribute lAttr = aAnimation.GetAttribute<AnimRDataAttribute>();
        RData lAnimRData = SlingoPoolManager.Instance.GetRData(lAttr.AnimationPath, lAttr.AnimationName, typeof(UnityEngine.TextAsset));
        mAnimationRDataCache.Add(aAnimation, lAnimRData);
        return lAnimRData;
    }

    public RData GetIconRData(EMatchModifierType aMatchModifierType)
    {
        if (mIconRDataCache.ContainsKey(aMatchModifierType))
        {
            return mIconRDataCache[aMatchModifierType];
        }
        MatchModifierTypeAttribute lAttr = aMatchModifierType.GetAttribute<MatchModifierTypeAttribute>();
        RData lIconRData = SlingoPoolManager.Instance.GetRData(lAttr.StateAnimPath, lAttr.StateAnimName, typeof(UnityEngine.TextAsset));
        mIconRDataCache.Add(aMatchModifierType, lIconRData);
        return lIconRData;
    }
}
