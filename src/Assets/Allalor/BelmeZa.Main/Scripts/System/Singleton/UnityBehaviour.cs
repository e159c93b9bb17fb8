using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// Base of the framework's behaviours: a MonoBehaviour whose destruction can be extended by its children.
    /// </summary>
    public class UnityBehaviour : MonoBehaviour {

        /// <summary>
        /// Starts a coroutine on this behaviour (see MonoBehaviourExt.StartCoroutineAdvanced).
        /// </summary>
        public Coroutine StartCoroutineAdvanced(System.Collections.IEnumerator aRoutine) {
            return MonoBehaviourExt.StartCoroutineAdvanced(this, aRoutine);
        }

        /// <summary>
        /// Called by Unity when the behaviour is destroyed. Children call base.OnDestroy().
        /// </summary>
        protected virtual void OnDestroy() {
        }
    }
}
