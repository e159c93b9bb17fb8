/*
 * Keeps the login method and the email address and hash used to log in, saved to their own binary
 * file. Callers set the values through the properties or UpdateValues. SaveData writes the type as
 * an int followed by the two strings, and LoadData reads them back in that order under version 1.
 * ResetData restores the type to None and empties the hash.
 */
using System.IO;

/// <summary>
/// Local login data.
/// </summary>
public class LocalLoginData : AbstractLocalData
{
    #region Membas

    private const string SAVE_FILE_NAME = "UserLogin";
    private const int SAVE_VERSION = 1; 
    /// <summary>
    /// Saved as an int, so the enum's numeric values must stay stable for saved files to load the
    /// same type.
    /// </summary>
    private ELoginProcessType mLoginProcessType = ELoginProcessType.None;
    private string mEmailAddress = string.Empty;
    private string mEmailHash = string.Empty;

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

    /// <summary>
    /// Login process used
    /// </summary>
    /// <value>Returns the login process as an integer value.</value>
    public ELoginProcessType LoginProcessType
    {
        get { return mLoginProcessType; }
        set
        {
            if (value != mLoginProcessType)
            {
                mLoginProcessType = value;
            }
        }
    }

    public string EmailAddress
    {
        get { return mEmailAddress; }
        set
        {
            if (value != mEmailAddress)
            {
                mEmailAddress = value;
            }
        }
    }

    public string EmailHash
    {
        get { return mEmailHash; }
        set
        {
            if (value != mEmailHash)
            {
                mEmailHash = value;
            }
        }
    }
    #endregion

    #region Misc. Methods

    /// <summary>
    /// The email arguments default to empty strings, so passing only a login type also clears both
    /// email fields.
    /// </summary>
    public void UpdateValues(ELoginProcessType aLoginProcessType, string aEmailEmail = "", string aEmailHash = "")
    {
        mLoginProcessType = aLoginProcessType;
        mEmailAddress = aEmailEmail;
        mEmailHash = aEmailHash;
    }

    #endregion

    #region Abstract Implementation

    /// <summary>
    /// Reads into a local int and casts it afterwards; an unrecognised version leaves that int at
    /// 0, which is still cast and assigned, while both email fields keep their previous values.
    /// </summary>
    protected override void LoadData(BinaryReader aReader, int aVersion)
    {
        int savedLoginProcessType = 0;
        switch (aVersion)
        {
            case 1:
                OptimizedSerialization.OptzSerializer<int>.Read(aReader, out savedLoginProcessType);
                OptimizedSerialization.OptzSerializer<string>.Read(aReader, out mEmailAddress);
                OptimizedSerialization.OptzSerializer<string>.Read(aReader, out mEmailHash);
                break;
        }

        mLoginProcessType = (ELoginProcessType) savedLoginProcessType;
    }

    protected override void SaveData(BinaryWriter aWriter)
    {
        int savedLoginProcessType = (int) mLoginProcessType;
        OptimizedSerialization.OptzSerializer<int>.Write(aWriter, savedLoginProcessType);
        OptimizedSerialization.OptzSerializer<string>.Write(aWriter, mEmailAddress);
        OptimizedSerialization.OptzSerializer<string>.Write(aWriter, mEmailHash);
    }

    /// <summary>
    /// Resets the type and the hash only; mEmailAddress keeps its current value.
    /// </summary>
    protected override void ResetData()
    {
        mLoginProcessType = ELoginProcessType.None;
        mEmailHash = string.Empty;
    }

    #endregion
}
