using System;
using System.Linq;
using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// Scene singleton: the one live component of type T.
    /// Instance returns the component registered when it awoke, or the one found in the scene,
    /// or a new one on its own GameObject. Init() is called once, when the instance is registered.
    /// T may be abstract: a concrete child of T is then looked for (in the scene first, then among the loaded types).
    /// </summary>
    public abstract class MonoSingleton<T> : UnityBehaviour where T : MonoSingleton<T> {

        //-- Static Variables --//
        private static T m_Instance;

        //-- Private Variables --//
        private bool m_IsInit = false;

    #region Static Properties

        /// <summary>
        /// The instance, created if none is alive.
        /// </summary>
        public static T Instance {
            get {
                if (m_Instance == null) {
                    T lInstance = (T)FindObjectOfType(typeof(T));
                    if (lInstance == null) {
                        Type lType = typeof(T);
                        if (lType.IsAbstract) {
                            lType = FindConcreteType(lType);
                        }
                        lInstance = (T)new GameObject(lType.Name).AddComponent(lType);
                    }
                    Register(lInstance);
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// True while an instance is alive.
        /// </summary>
        public static bool IsInstantiated {
            get { return m_Instance != null; }
        }

    #endregion

    #region Unity Callbacks

        protected virtual void Awake() {
            if (m_Instance == null) {
                Register((T)this);
            }
            else if (m_Instance != this) {
                Debug.LogWarning(string.Format("{0} - An instance already exists on '{1}', the one on '{2}' is not used.", typeof(T).Name, m_Instance.name, name));
            }
        }

        protected override void OnDestroy() {
            if (m_Instance == this) {
                m_Instance = null;
            }
            base.OnDestroy();
        }

    #endregion

    #region Protected Methods

        /// <summary>
        /// Called once, when this instance becomes the singleton.
        /// </summary>
        protected virtual void Init() {
        }

    #endregion

    #region Private Methods

        private static void Register(T aInstance) {
            m_Instance = aInstance;
            if (!aInstance.m_IsInit) {
                aInstance.m_IsInit = true;
                aInstance.Init();
            }
        }

        private static Type FindConcreteType(Type aAbstractType) {
            Type lType = aAbstractType.Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && aAbstractType.IsAssignableFrom(t));
            if (lType == null) {
                throw new InvalidOperationException(string.Format("MonoSingleton - No concrete class of '{0}' to instantiate.", aAbstractType.Name));
            }
            return lType;
        }

    #endregion
    }
}
