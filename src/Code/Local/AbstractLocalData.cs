/*
 * Base for local save files. Initialize takes the subclass's file name and resets to defaults. It
 * then registers the subclass's load, save and reset callbacks with ProfileManager and loads the
 * file. Save and Clear act on that registration by file name.
 */
using System.IO;
using BelmeZa;

public abstract class AbstractLocalData : IDestroyable
{
    private string mFilename;
	
    protected AbstractLocalData()
    {
    }

    public void Destroy()
    {

    }

    protected abstract string GetFileName();

    /// <summary>
    /// Must run before Save or Clear, since they use the file name set here. Resetting first means
    /// defaults are in place before the file is loaded.
    /// </summary>
    public void Initialize()
    {
        mFilename = GetFileName();
        
        // Initialize it
        ResetData();

        // Load specific
        LoadPlatformData();
    }

    protected abstract int GetSaveVersion();

    protected abstract void LoadData(BinaryReader aReader, int aVersion);

    protected abstract void SaveData(BinaryWriter aWriter);

    protected abstract void ResetData();

    protected void LoadPlatformData()
    {
        int saveVersion = GetSaveVersion();
        BelmeZa.ProfileManager.InstanceQuick.Register(mFilename, LoadData, SaveData, ResetData, saveVersion, false, false);
        BelmeZa.ProfileManager.InstanceQuick.LoadDataFromFile(mFilename, false);
    }

    public void Save()
    {
        BelmeZa.ProfileManager.InstanceQuick.SaveDataToFile(mFilename, false);
    }

    public void Clear()
    {
        BelmeZa.ProfileManager.InstanceQuick.ResetDataFile(mFilename, false);
    }
}
