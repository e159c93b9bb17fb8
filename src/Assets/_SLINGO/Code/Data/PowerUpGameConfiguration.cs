using System;
using System.Collections.Generic;
using allalor.common.patterns;
using BelmeZa;
using ObreVik;
using UnityEngine;

public class PowerUpGameConfiguration : ScriptableConfiguration<PowerUpGameConfiguration>
{
    private const string POWER_UPS_CONFIGURATION_TEMPLATE_ID = "";

    public string m_PowerUpIconPath = "Prefabs/Common/Rewards";

    /// <summary>
    /// The map stays empty until the first template update arrives, so lookups made before then
    /// return null.
    /// </summary>
    public override void Initialize()
    {
        // Listen to template loaded event
        MonoSingleton<TemplateModule>.Instance.OnTemplateFilesUpdated += OnTemplateFilesUpdated;
    }

    /// <summary>
    /// Rebuild the power up data when the templates are updated
    /// </summary>
    /// <param name="aErrorCode">templates loading error code</param>
    private void OnTemplateFilesUpdated(ETemplateErrorCode aErrorCode)
    {
        // The map is rebuilt from scratch on every update. Without Clear, Add would throw on the
        // duplicate key.
        mPowerUpMap.Clear();

        EPowerUpType[] powerUpTypeArray = (EPowerUpType[])Enum.GetValues(typeof(EPowerUpType));
        int enumCount = powerUpTypeArray.Length;
        for (int i = 0; i < enumCount; ++i)
        {
            EPowerUpType powerUpType = powerUpTypeArray[i];
            // Every enum value must carry a PowerUpAttribute whose ConfigurationType derives from
            // AbstractPowerUpData. Otherwise the next lines dereference null.
            PowerUpAttribute powerUpAttribute = powerUpType.GetAttribute<PowerUpAttribute>();

            AbstractPowerUpData data = Activator.CreateInstance(powerUpAttribute.ConfigurationType) as AbstractPowerUpData;
            // Fetch data from configuration template IF POSSIBLE
            if (aErrorCode == ETemplateErrorCode.Success)
            {
                // If loading failed, the entry is still added, holding all-zero defaults, so
                // lookups keep returning non-null data.
                data.FromConfiguration();
            }
            mPowerUpMap.Add(powerUpType, data);
        }
    }

    // Class constructor
    // Private to make sure it is a singleton
    private PowerUpGameConfiguration()
    {
    }

    #region GetPowerUpByType
    /// <summary>
    /// Get the power up data corresponding to passed power up type
    /// </summary>
    /// <returns>The power up data</returns>
    public AbstractPowerUpData GetPowerUpByType(EPowerUpType aPowerUpType)
    {
        AbstractPowerUpData dataToReturn;
        if (mPowerUpMap.TryGetValue(aPowerUpType, out dataToReturn))
        {
            return dataToReturn;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Get the power up data corresponding to passed power up type
    /// </summary>
    /// <returns>The power up data</returns>
    public T GetPowerUpByType<T>(EPowerUpType aPowerUpType) where T : AbstractPowerUpData
    {
        AbstractPowerUpData data;
        if (mPowerUpMap.TryGetValue(aPowerUpType, out data))
        {
            // Throws InvalidCastException when T does not match the type created for this
            // power-up.
            return (T)data;
        }
        else
        {
            return null;
        }
    }
    #endregion

    #region Power up rewards icon RData management

    private Dictionary<EPowerUpType, RData> mPowerUpIconRDataMap = new Dictionary<EPowerUpType, RData>();

    /// <summary>
    /// Get the power up reward icon corresponding to the type of power up
    /// </summary>
    /// <returns>The power up reward icon</returns>
    public RData GetPowerUpIconRData(EPowerUpType aPowerUpType)
    {
        // Icon RData is created once per type and cached, so repeated calls return the same
        // instance.
        if (mPowerUpIconRDataMap.ContainsKey(aPowerUpType))
        {
            return mPowerUpIconRDataMap[aPowerUpType];
        }

        // Get attribute
        PowerUpAttribute powerUpData = aPowerUpType.GetAttribute<PowerUpAttribute>();

        // Create, store and return RData
        RData rdata = new RData(m_PowerUpIconPath, powerUpData.UniqueIdentifier, typeof(GameObject));
        // The cache is never cleared, so it survives template reloads and m_PowerUpIconPath
        // changes.
        mPowerUpIconRDataMap.Add(aPowerUpType, rdata);
        return rdata;
    }

    #endregion

    /// <summary>
    /// Get the RData list for loading
    /// </summary>
    /// <returns>The RDatas</returns>
    public List<RData> GetRDataPreloadingList()
    {
        // Covers only the types in mPowerUpMap, so the list is empty before templates have loaded.
        List<RData> preloadingList = new List<RData>();
        foreach (EPowerUpType powerUpType in mPowerUpMap.Keys)
        {
            preloadingList.Add(GetPowerUpIconRData(powerUpType));
        }
        return preloadingList;
    }

    private Dictionary<EPowerUpType, AbstractPowerUpData> mPowerUpMap = new Dictionary<EPowerUpType, AbstractPowerUpData>();
}
