/*
 * Keeps the match score and converts score actions into points. GetScoreActionValue takes a base
 * amount from GameScoreConfig or TierCellConfig and scales it by the current multiplier.
 * ProcessScoreAction adds that amount to the score and announces it through OnScoreModified.
 * Callers can set the default multiplier, compound the current one and reset it back to the
 * default.
 */
using System;
using System.Diagnostics;

using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.slingo.templates;

public class GameScoreController : AbstractSingleton<GameScoreController>
{
	public event Action<int>	OnScoreModified;
	
	private GameScoreConfig mConfig;
	private TierCellConfig mTierConfig;

	private AbstractCheat	_setScoreCheat;
	
	private int		mGameScore;
	
	private float	mScoreMultiplier;
	private float	mDefaultMultiplier;
	
	public GameScoreController()
	{
		this.mConfig	 = TemplateManager.Instance.GetFirstTemplate<GameScoreConfig>();
		this.mTierConfig = TemplateManager.Instance.GetFirstTemplate<TierCellConfig>();
	}
	
	protected override void Init()
	{
		mGameScore = 0;
		mScoreMultiplier = 1.0f;
		mDefaultMultiplier = 1.0f;
		// Registers the score cheat entry that Destroy removes again.
		_setScoreCheat = CheatModule.Instance.AddCheat(ECheatSection.Game, CheatInput.Create("Set Game Score", (value) => { }, "5"));
	}
	
	protected override void Destroy()
	{
		mGameScore = 0;
		mScoreMultiplier = 1.0f;
		mDefaultMultiplier = 1.0f;
		
		mTierConfig			= null;
		mConfig				= null;

		CheatModule.Instance.RemoveCheat(_setScoreCheat);
		_setScoreCheat		= null;
	}

	/// <summary>
	/// Because of Conditional, calls to this method are compiled away unless SHOW_CHEATS is
	/// defined. Text that does not parse sets the score to 0.
	/// </summary>
	[Conditional("SHOW_CHEATS")]
	public void SetGameScore(string score)
	{
		Int32.TryParse(score, out mGameScore);
	}
	
	public int GameScore { get { return mGameScore; } }
	
	public void SetDefaultMultiplier(float aDefaultValue)
	{
		mDefaultMultiplier = aDefaultValue;
		mScoreMultiplier = mDefaultMultiplier;
	}
	
	public void AddScoreMultiplier(float aMultiplier)
	{
		// Multipliers compound: starting from 1, adding 2 and then 1.5 gives 3 until
		// ResetScoreMutiplier is called.
		mScoreMultiplier *= aMultiplier;
	}
	
	public void ResetScoreMutiplier()
	{
		mScoreMultiplier = mDefaultMultiplier;
	}
	
	public void ProcessScoreAction(EScoreAction aAction, int aCount = 0)
	{
		int tValue = GetScoreActionValue(aAction, aCount);
		mGameScore += tValue;
		
		if(OnScoreModified != null)
		{
			// Listeners receive the points added, not the new total.
			OnScoreModified(tValue);
		}
	}
	
	public int GetScoreActionValue(EScoreAction aAction, int aCount = 0)
	{
		int tValue = 0;
		
		switch(aAction)
		{
		case EScoreAction.Daub: 			tValue = this.mConfig.daub;																	break;
		case EScoreAction.Slingo:
			// Only counts 1 to 4 map to a config value; any other count scores 0.
			switch(aCount)
			{
			case 1: tValue = this.mConfig.singleSlingo;	break;
			case 2: tValue = this.mConfig.doubleSlingo;	break;
			case 3: tValue = this.mConfig.tripleSlingo;	break;
			case 4: tValue = this.mConfig.quadSlingo;	break;
			default: tValue = 0;						break;
			}
			break;
		case EScoreAction.Pattern:			tValue = this.mConfig.pattern;																break;
		case EScoreAction.BlastSlingo:
			// For example, a count of 3 scores 3 × blastSlingo plus 3 × blastChainBonus, while a
			// count of 1 gets no chain bonus.
			int blastValue = this.mConfig.blastSlingo * aCount;
			blastValue += (aCount > 1) ? (this.mConfig.blastChainBonus * aCount) : 0;
			tValue = blastValue;
			break;
		case EScoreAction.Joker:			tValue = this.mConfig.joker;																break;
		case EScoreAction.SuperJoker:		tValue = this.mConfig.superJoker;															break;
		case EScoreAction.BlockerBreak:		tValue = this.mConfig.blockerBreak;															break;
		// The tier's bonusValue is a percentage of the daub score, so 50 gives half of daub. An
		// index outside the tier list scores 0.
		case EScoreAction.TierBonus:		tValue = 0;          	if(aCount >= 0 && aCount < mTierConfig.tier.Count) { float multiplier = mTierConfig.tier[aCount].bonusValue / 100f;
																								 tValue = (int)(this.mConfig.daub * multiplier); }			break;
		default: 							tValue = 0;																					break;
		}
		
		// The cast truncates, so 15 points at multiplier 1.5 give 22.
		tValue = (int)(tValue * mScoreMultiplier);
		
		return tValue;
	}
}
