/*
 * Builds a table of cumulative experience thresholds per level and answers level and range lookups
 * from it. Initialize must run before any lookup, since the constructor only stores the level
 * count and the step. Entry 0 is 0, and entry k is the total experience needed to reach level k+1;
 * each gap grows by one more step than the one before.
 */
using System;
using System.Collections.Generic;
using BelmeZa;

public class ExperienceTable
{
	private const int STARTUP_EXPERIENCE = 0;

    private int mHighestLevel;
	private List<int> mLevelToRequiredExperienceMap;

	/// <summary>
	/// Always replaced by the constructor argument.
	/// </summary>
	private int mExperienceStepPerLevel = 50000; 

	public ExperienceTable(int aHighestLevel, int aExperienceStepPerLevel)
	{
        this.mHighestLevel = aHighestLevel;
		this.mExperienceStepPerLevel = aExperienceStepPerLevel;
	}
	
	public void Initialize()
	{
		// The list ends with one entry per level, with index L-1 holding the start of level L.
		this.mLevelToRequiredExperienceMap = new List<int>(this.mHighestLevel);
		this.mLevelToRequiredExperienceMap.Add(STARTUP_EXPERIENCE);
		
		int aIterativeValue = this.mExperienceStepPerLevel;
		
		for (int aLevelIndex = 0; aLevelIndex < this.mHighestLevel - 1; ++aLevelIndex)
		{
			// Each gap grows by step times the loop index, so with step 50000 and 4 levels the
			// list is 0, 50000, 100000, 200000. The sums use plain int arithmetic, so the step and
			// level count must keep the last entry within int range.
			aIterativeValue += (this.mExperienceStepPerLevel * aLevelIndex);
			this.mLevelToRequiredExperienceMap.Add(aIterativeValue);
		}
	}

	public int HighestLevel
	{
		get
		{
			return this.mHighestLevel;
		}
	}

	public int GetLevelLowerLimit(int aLevel)
	{
		if (aLevel < 1)
		{
			return STARTUP_EXPERIENCE;
		}

		if (aLevel > this.mHighestLevel)
		{
			return STARTUP_EXPERIENCE;
		}
		
		return this.mLevelToRequiredExperienceMap[aLevel - 1];
	}
	
	public int GetLevelUpperLimit(int aLevel)
	{
		if (aLevel < 1)
		{
			return STARTUP_EXPERIENCE;
		}

		// The highest level has no upper limit and returns 0, which InventoryModule treats as the
		// max-level case.
		if (aLevel >= this.mHighestLevel)
		{
			return STARTUP_EXPERIENCE;
		}
		
		return this.mLevelToRequiredExperienceMap[aLevel]; 
	}
	
	public int GetRequiredExperienceAtLevel(int aLevel)
	{
		if (aLevel < 1)
		{
			return STARTUP_EXPERIENCE;
		}

		if (aLevel >= this.mHighestLevel)
		{
			return STARTUP_EXPERIENCE;
		}

		// Width of a level's range; with step 50000, level 3 spans 200000 - 100000 = 100000.
		return GetLevelUpperLimit(aLevel) - GetLevelLowerLimit(aLevel); 
	}
	
	public int GetLevelFromExperience(int aExperience)
	{
		// Counts the thresholds reached, starting from index 1. With the list above, 99999
		// experience reaches 50000 but not 100000 and gives level 2; negative experience gives
		// level 1, and anything from 200000 up gives level 4.
		int aLevelFound = 1;

		for (int aIndex = 1, aCount = this.mLevelToRequiredExperienceMap.Count; aIndex < aCount; ++aIndex)
		{
			if (aExperience < this.mLevelToRequiredExperienceMap[aIndex])
			{
				break;
			}

            aLevelFound++;
		}
		
		return aLevelFound;
	}

	private void OutputDebug()
	{
		
		for (int iLevel = 0; iLevel < this.mLevelToRequiredExperienceMap.Count; iLevel++)
		{
			Debug.Log("Tabel Level " + iLevel + ": " + mLevelToRequiredExperienceMap[iLevel]);
		}
		
		for (int i = 0; i < this.mHighestLevel + 1; i++)
		{
			Debug.Log("GetLevelLowerLimit " + i + ": " + GetLevelLowerLimit(i));
		}
		for (int i = 0; i < this.mHighestLevel + 1; i++)
		{
			Debug.Log("GetLevelUpperLimit " + i + ": " + GetLevelUpperLimit(i));
		}
		for (int i = 0; i < mHighestLevel + 1; i++)
		{
			Debug.Log("GetRequiredExperienceAtLevel " + i + ": " + GetRequiredExperienceAtLevel(i));
		}
		
		// For each threshold, logs the level found one below it, at it and one above it, to check
		// the boundaries.
		for (int iLevel = 0; iLevel < mHighestLevel + 1; iLevel++)
		{
			if(iLevel == this.mLevelToRequiredExperienceMap.Count)
				break;

			Debug.Log("GetLevelFromExperience " + (mLevelToRequiredExperienceMap[iLevel] - 1) + ": " + GetLevelFromExperience(mLevelToRequiredExperienceMap[iLevel] - 1));
			Debug.Log("GetLevelFromExperience " + (mLevelToRequiredExperienceMap[iLevel]) + ": " + GetLevelFromExperience(mLevelToRequiredExperienceMap[iLevel]));
			Debug.Log("GetLevelFromExperience " + (mLevelToRequiredExperienceMap[iLevel] + 1) + ": " +GetLevelFromExperience(mLevelToRequiredExperienceMap[iLevel] + 1));
		}
	}
}
