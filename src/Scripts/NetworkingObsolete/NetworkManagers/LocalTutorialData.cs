/*
 * Records which tutorial steps are complete in a dictionary keyed by ETutorial, saved to its own
 * binary file. UpdateTutorialStep sets one step, and TutorialStepStatus exposes the live
 * dictionary. SaveData writes the entry count and then each key as one byte with its flag;
 * LoadData reads the same layout for version 1. ResetData starts from an empty dictionary.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Local tutorial data.
/// </summary>
public class LocalTutorialData : AbstractLocalData
{
    #region Membas

    private const string SAVE_FILE_NAME = "TutorialData";
    private const int SAVE_VERSION = 1;
    private Dictionary<ETutorial, bool> mTutorialStepStatus;

    #endregion

    #region Abstract Implementation

    /// <summary>
    /// (Required implementation of abstract method) Returns the name of the file to save the data in
    /// </summary>
    /// <returns><c>SAVE_FILE_NAME</c></returns>
    protected override string GetFileName()
    {
        return SAVE_FILE_NAME;
    }
    
    /// <summary>
    /// (Required implementation of abstract method) Returns the version data is saved,
    /// </summary>
    /// <returns><c>SAVE_VERSION</c></returns>
    protected override int GetSaveVersion()
    {
        return SAVE_VERSION;
    }

    #endregion

    #region Getters & Setters

    public Dictionary<ETutorial, bool> TutorialStepStatus
    {
        // Returns the dictionary itself, so changes made by callers are saved as well.
        get { return mTutorialStepStatus; }
    }

    #endregion

    #region Misc. Methods

    public void UpdateTutorialStep(ETutorial aTutorailStep, bool aIsComplete)
    {
        // The indexer adds a missing step or overwrites an existing one, so no prior entry is
        // needed.
        mTutorialStepStatus[aTutorailStep] = aIsComplete;
    }

    #endregion

    #region Abstract Implementation

    protected override void LoadData(BinaryReader aReader, int aVersion)
    {
        switch (aVersion)
        {
            case 1:
                int count;
                OptimizedSerialization.OptzSerializer<int>.Read(aReader, out count);
                for (int i = 0; i < count; i++)
                {
                    byte step;
                    OptimizedSerialization.OptzSerializer<byte>.Read(aReader, out step);
                    bool isComplete;
                    OptimizedSerialization.OptzSerializer<bool>.Read(aReader, out isComplete);
                    // Writes through the indexer into the existing dictionary, so a repeated key
                    // keeps the last value read.
                    mTutorialStepStatus[(ETutorial)step] = isComplete;
                }
                break;
        }
    }

    protected override void SaveData(BinaryWriter aWriter)
    {
        OptimizedSerialization.OptzSerializer<int>.Write(aWriter, mTutorialStepStatus.Count);
        foreach (KeyValuePair<ETutorial, bool> entry in mTutorialStepStatus)
        {
            // Each key is narrowed to one byte, so the round trip holds only for ETutorial values
            // from 0 to 255.
            OptimizedSerialization.OptzSerializer<byte>.Write(aWriter, (byte)entry.Key);
            OptimizedSerialization.OptzSerializer<bool>.Write(aWriter, entry.Value);
        }
    }

    protected override void ResetData()
    {
        mTutorialStepStatus = new Dictionary<ETutorial, bool>();
    }

    #endregion
}
