/*
 * Describes server environments as serializable entries of name, DNS, handshake port and search
 * server, listed in a ScriptableObject asset; SelectableEnvironmentConfig picks the entry whose
 * name equals selectedConfigName. Entries compare equal when all four fields match, and the hash
 * XORs the same four fields so it agrees with Equals.
 */
using System;
using UnityEngine;

[Serializable]
public class EnvironmentConfigContent
{
    public string name = String.Empty;
    public string DNS = String.Empty;
    public int handshakePort = 0;
    public string ElasticSearchServer = String.Empty;

    public override int GetHashCode()
    {
        return name.GetHashCode() ^ DNS.GetHashCode() ^ handshakePort.GetHashCode() ^ ElasticSearchServer.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        EnvironmentConfigContent lECC = obj as EnvironmentConfigContent;

        if (lECC == null)
        {
            // obj is null or another type here, so this reference comparison returns false.
            return base.Equals(obj);
        }

        if (lECC.name.Equals(name) && lECC.DNS.Equals(DNS) && lECC.handshakePort.Equals(handshakePort) && lECC.ElasticSearchServer.Equals(ElasticSearchServer))
            return true;

        return false;
    }
}

public class EnvironmentConfigs : ScriptableObject
{
    public EnvironmentConfigContent[] environmentConfigs;
}

[Serializable]
public class SelectableEnvironmentConfig
{
    public EnvironmentConfigs configList;
    public string selectedConfigName = null;

    public EnvironmentConfigContent SelectedConfig
    {
        get
        {
            // The first entry with a matching name wins; no match gives null.
            foreach (EnvironmentConfigContent lCurContent in configList.environmentConfigs)
            {
                if (lCurContent.name == selectedConfigName)
                    return lCurContent;
            }
            return null;
        }
    }
}
