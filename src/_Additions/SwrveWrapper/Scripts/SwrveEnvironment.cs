/*
 * Serializable Swrve environment settings, with a Google subclass adding a project number.
 */
using System;
using UnityEngine;

[Serializable]
public class SwrveEnvironment
{
    public string m_Name;
    public int m_AppID;
    public string m_APIKey;
}

[Serializable]
public class SwrveGoogleEnvironment : SwrveEnvironment
{
    public string     GoogleProjectNumber;
}

[Serializable]
public class SwrveiOSEnvironment : SwrveEnvironment
{
}
