using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// Component kept so that old prefabs still load: it logs its Message (what to use instead) when it awakes.
    /// </summary>
    public abstract class ObsoleteComponent : MonoBehaviour {

        /// <summary>
        /// What to use instead of this component.
        /// </summary>
        public abstract string Message { get; }

        protected virtual void Awake() {
            Debug.LogWarning(string.Format("{0} on '{1}' is obsolete. {2}", GetType().Name, name, Message), this);
        }
    }
}
