/*
 * Gives static access to a sound-bank mapping asset, loaded through RData on first use and then
 * cached, keyed by ESoundConfig.SoundBank.
 */
using BelmeZa;
using ObreVik;

public class ESoundBankMap : EnumMapper<ESoundConfig.SoundBank, RDataAndSoundCategory>
{
    public ESoundBankMap() { }

    private static ESoundBankMap m_Mapper = null;

    public static ESoundBankMap Value
    {
        get
        {
			if (m_Mapper == null)
				{
				m_Mapper = new RData("256a4b01f054166498f92d5ba5c2190b").target as ESoundBankMap;
				}
            return m_Mapper;
        }
    }

    public static RDataAndSoundCategory GetValue(ESoundConfig.SoundBank aKey)
    {
        return Value[aKey];
    }
}
