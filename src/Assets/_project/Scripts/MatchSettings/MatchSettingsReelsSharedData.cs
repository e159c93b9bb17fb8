/*
 * Holds match settings reel data used by more than one reel. It keeps three fixed lists of
 * modifier types, for gameplay, bonus and negative modifiers, built once in the constructor. It
 * also keeps two lazy caches that turn a reel state animation or a modifier type into RData. Each
 * cache reads the path and name from an attribute on the enum value and loads the resource through
 * the pool manager. Destroy empties the caches and the lists.
 */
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

        // The lists are built here, so the list properties are never null before Destroy.
        FillModifiersLists ();
    }
	
	public void Destroy()
    {   
        mAnimationRDataCache.Clear();
        mIconRDataCache.Clear();
	    
        // The properties hand out these same list objects, so callers still holding them see them
        // empty after Destroy.
        mGameplayModifierList.Clear();
        mBonusModifierList.Clear();
        mNegativeModifierList.Clear();
	}

    private void FillModifiersLists ()
    {
        mGameplayModifierList = new List<EMatchModifierType>();
        // Items are listed in the order they are added, so GameplayNone is always first.
        mGameplayModifierList.Add(EMatchModifierType.GameplayNone);
        mGameplayModifierList.Add(EMatchModifierType.GameplayReelRespin);
        mGameplayModifierList.Add(EMatchModifierType.GameplayBlockerPenalty);
        mGameplayModifierList.Add(EMatchModifierType.GameplayPatternBlocker);
        mGameplayModifierList.Add(EMatchModifierType.GameplayVoidCell);
        
        mBonusModifierList = new List<EMatchModifierType>();
        mBonusModifierList.Add(EMatchModifierType.BonusJoker);
        mBonusModifierList.Add(EMatchModifierType.BonusSuperJoker);
        mBonusModifierList.Add(EMatchModifierType.BonusPoint);
        mBonusModifierList.Add(EMatchModifierType.BonusBomb);
        mBonusModifierList.Add(EMatchModifierType.BonusTime);
        mBonusModifierList.Add(EMatchModifierType.BonusTimeAdd);
        mBonusModifierList.Add(EMatchModifierType.BonusTimePause);
        
        mNegativeModifierList = new List<EMatchModifierType>();
        mNegativeModifierList.Add(EMatchModifierType.PenaltyReelBlocker);
        mNegativeModifierList.Add(EMatchModifierType.PenaltyBomb);
        mNegativeModifierList.Add(EMatchModifierType.PenaltyJoker);
        mNegativeModifierList.Add(EMatchModifierType.PenaltyTimeSubtract);
        mNegativeModifierList.Add(EMatchModifierType.PenaltyTime);
        mNegativeModifierList.Add(EMatchModifierType.PenaltyPoint);
        mNegativeModifierList.Add(EMatchModifierType.PenaltySuperJoker);
    }
    
    /// <summary>
    /// Returns the internal list itself, so a caller's changes affect every user of this object.
    /// </summary>
    public List<EMatchModifierType> GameplayModifierList {
        get { return this.mGameplayModifierList; }
    }

    public List<EMatchModifierType> BonusModifierList {
        get { return this.mBonusModifierList; }
    }

    public List<EMatchModifierType> NegativeModifierList {
        get { return this.mNegativeModifierList; }
    }

    /// <summary>
    /// The first request for a value reads its AnimRDataAttribute and loads the resource. Later
    /// requests return the cached RData without calling the pool manager again.
    /// </summary>
    public RData GetAnimationRData(EMatchSettingsReelStateAnim aAnimation)
    {
        if (mAnimationRDataCache.ContainsKey(aAnimation))
        {
            return mAnimationRDataCache[aAnimation];
        }
        AnimRDataAttribute lAttr = aAnimation.GetAttribute<AnimRDataAttribute>();
        // Loaded as a TextAsset from the attribute's path and name.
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
        // Icons are looked up through the modifier's StateAnimPath and StateAnimName, and are also
        // loaded as TextAssets and cached per modifier type.
        RData lIconRData = SlingoPoolManager.Instance.GetRData(lAttr.StateAnimPath, lAttr.StateAnimName, typeof(UnityEngine.TextAsset));
        mIconRDataCache.Add(aMatchModifierType, lIconRData);
        return lIconRData;
    }
}
