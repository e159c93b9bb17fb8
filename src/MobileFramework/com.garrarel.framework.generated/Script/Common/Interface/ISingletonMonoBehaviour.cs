using BelmeZa;
using UnityEngine;

// Something similar to Singleton but only MonoBehaviour.
// Can have a gameObject in multiple scene but not two gameObject in the same scene.
// Works only when there is a global GameObject tagged as MainCanvas.
internal interface ISingletonMonoBehaviour
{
    /// <summary>
    /// Tells whether this instance is the one acting as the singleton in its scene.
    /// </summary>
    bool isSingletonObject { get; }
}
