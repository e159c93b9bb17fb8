using BelmeZa;

/// <summary>
/// A sound bank and the category it is loaded in.
/// </summary>
[System.Serializable]
public class RDataAndSoundCategory : RDataAndEnum<ESoundConfig.SoundCategory>
{
}
