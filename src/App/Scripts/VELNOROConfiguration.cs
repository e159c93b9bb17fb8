/*
 * Returns the sandbox or the production VELNORO environment set in the Inspector.
 */
using UnityEngine;

public class VELNOROEnvironmentConfiguration : ScriptableObject
{
    [SerializeField] private VELNOROEnvironment m_Sandbox;
    [SerializeField] private VELNOROEnvironment m_Production;
    
    /// <summary>
    /// The platform argument plays no part here; only aIsSandbox chooses the result.
    /// </summary>
    public VELNOROEnvironment GetConfiguration(RuntimePlatform aRuntimePlatform, bool aIsSandbox)
    {
        if (aIsSandbox == true)
        {
            return m_Sandbox;
        }
        else
        {
            return m_Production;
        }
    }
}
