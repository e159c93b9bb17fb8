/*
 * Holds the sound-effect and music on/off flags and the selected language, and saves them to their
 * own binary file. SaveData writes the two flags and then the language as an int, and LoadData
 * reads them back in that order for version 1. ResetData supplies the defaults: both sounds on and
 * English. LocalSaveManager applies these values to audio and localization when it starts.
 */
using System.IO;

/// <summary>
/// Local user data.
/// </summary>
public class LocalPreferencesData : AbstractLocalData
{
    #region Membas

    private const string SAVE_FILE_NAME = "UserPreferences";
    private const int SAVE_VERSION = 1; 
    private bool mIsSFXEnabled;
    private bool mIsMusicEnabled;
    /// <summary>
    /// Saved as an int, so the ELanguage numeric values must stay stable for existing saves to
    /// restore the same language.
    /// </summary>
    private ELanguage mSelectedLanguage;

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

    public bool IsSFXEnabled
    {
        get { return mIsSFXEnabled; }
        set
        {
            if (value != mIsSFXEnabled)
            {
                mIsSFXEnabled = value;
            }
        }
    }

    public bool IsMusicEnabled
    {
        get { return mIsMusicEnabled; }
        set
        {
            if (value != mIsMusicEnabled)
            {
                mIsMusicEnabled = value;
            }
        }
    }

    public ELanguage SelectedLanguage
    {
        get { return mSelectedLanguage; }
        set
        {
            if (value != mSelectedLanguage)
            {
                mSelectedLanguage = value;
            }
        }
    }
    #endregion

    #region Misc. Methods

    /// <summary>
    /// Sets the two sound flags only; the language is changed through SelectedLanguage.
    /// </summary>
    public void UpdateValues(bool aIsSFXEnabled, bool aIsMusicEnabled)
    {
        mIsSFXEnabled = aIsSFXEnabled;
        mIsMusicEnabled = aIsMusicEnabled;
    }

    #endregion

    #region Abstract Implementation

    /// <summary>
    /// An unrecognised version reads nothing and keeps whatever values the fields already held.
    /// </summary>
    protected override void LoadData(BinaryReader aReader, int aVersion)
    {
        switch (aVersion)
        {
            case 1:
                OptimizedSerialization.OptzSerializer<bool>.Read(aReader, out mIsSFXEnabled);
                OptimizedSerialization.OptzSerializer<bool>.Read(aReader, out mIsMusicEnabled);

                int savedLanguageCode;
                OptimizedSerialization.OptzSerializer<int>.Read(aReader, out savedLanguageCode);
                mSelectedLanguage = (ELanguage) savedLanguageCode;

                break;
        }
    }

    protected override void SaveData(BinaryWriter aWriter)
    {
        OptimizedSerialization.OptzSerializer<bool>.Write(aWriter, mIsSFXEnabled);
        OptimizedSerialization.OptzSerializer<bool>.Write(aWriter, mIsMusicEnabled);
        OptimizedSerialization.OptzSerializer<int>.Write(aWriter, (int) mSelectedLanguage);
    }
    
    /// <summary>
    /// Defaults when there is no saved data: both sound categories on and English selected.
    /// </summary>
    protected override void ResetData()
    {
        mIsSFXEnabled = true;
        mIsMusicEnabled = true;
        mSelectedLanguage = ELanguage.English;
    }

    #endregion
}
