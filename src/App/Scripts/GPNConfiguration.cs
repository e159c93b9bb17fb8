/*
 * Holds four GPN environment assets set in the Inspector and picks one from the running platform
 * and a sandbox flag.
 */
using UnityEngine;

public class GPNEnvironmentConfiguration : ScriptableObject
{
    [SerializeField] private GPNEnvironment m_AppleSandbox;
    [SerializeField] private GPNEnvironment m_AppleProduction;
    [SerializeField] private GPNEnvironment m_GoogleSandbox;
    [SerializeField] private GPNEnvironment m_GoogleProduction;
    
    public GPNEnvironment GetConfiguration(RuntimePlatform aRuntimePlatform, bool aIsSandbox)
    {
        // Only iPhone players get the Apple pair; every other platform, such as Android,
        // standalone or the editor, gets the Google pair.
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
