/*
 * Picks one of four serialized Swrve environments from the running platform and a sandbox flag,
 * and returns it as the shared base type.
 */
using UnityEngine;

public class SwrveEnvironmentConfiguration : ScriptableObject
{
    [SerializeField] private SwrveiOSEnvironment m_AppleSandbox;
    [SerializeField] private SwrveiOSEnvironment m_AppleProduction;
    [SerializeField] private SwrveGoogleEnvironment m_GoogleSandbox;
    [SerializeField] private SwrveGoogleEnvironment m_GoogleProduction;
    
    public SwrveEnvironment GetConfiguration(RuntimePlatform aRuntimePlatform, bool aIsSandbox)
    {
        // iPhone players get the Apple pair, typed SwrveiOSEnvironment; any other platform gets
        // the Google pair, typed SwrveGoogleEnvironment.
        if (aRuntimePlatform == RuntimePlatform.IPhonePlayer)
        {
            return aIsSandbox ? m_AppleSandbox : m_AppleProduction;
        }
        else
        {
            return aIsSandbox ? m_GoogleSandbox : m_GoogleProduction;
        }
    }
}
