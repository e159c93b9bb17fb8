using UnityEngine;

/// <summary>
/// Put under a UI FX to pull its particles toward this object's position;
/// the UIFXManager gives it the FX camera and the particle system to pull.
/// </summary>
public class ParticleAttractor : MonoBehaviour
{
    public Camera m_ScreenCamera;
    public ParticleSystem m_ParticleSystem;
}
