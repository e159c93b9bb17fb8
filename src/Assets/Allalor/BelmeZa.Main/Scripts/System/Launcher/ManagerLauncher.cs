using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// Class that instantiate manager objects in the Managers Prefab in startup prefab
    /// </summary>
    public class ManagerLauncher : MonoSingleton<ManagerLauncher> {

        //-- Static Events -- //

        /// <summary>
        /// Delegate executed when manager launcher have been initialized
        /// </summary>
        public static event Action OnManagersLaunched;

        //-- Public Variables -- //

        public List<RData> m_ManagerList;

        //-- Platform Variables -- //
        private static LoggerIgloo m_Log = new LoggerIgloo(typeof(ManagerLauncher).ToString());
        private bool m_IsInit = false;
        /// <summary>
        /// The instance is kept across scene loads, so the managers parented under it survive scene
        /// changes too. Loading is spread over frames by a coroutine rather than done inside Init.
        /// </summary>
        protected override void Init() {

            //-- Keep this instance alive through different scenes (meant to be a singleton) --//
            DontDestroyOnLoad(gameObject);

            //-- Load all managers available, then instantiate them one per frame --//
            StartCoroutine(LoadRequiredManager());
        }
    #region Events Callbacks

        protected override void OnDestroy() {
            // Stops a load in progress, so no manager is instantiated or disposed after this
            // object is torn down.
            StopAllCoroutines();
            
            base.OnDestroy();
        }
    #endregion

    #region Public Methods

        public bool IsInit { get { return m_IsInit; } }

    #endregion

        private IEnumerator LoadRequiredManager() {
            var dataToLoad = new List<Coroutine>();
            // A null or empty list skips loading. After one frame, IsInit is still set and
            // OnManagersLaunched is still raised.
            if (m_ManagerList != null && m_ManagerList.Count > 0) {
                for (int i = 0; i < m_ManagerList.Count; ++i) {
                    // Every load is started before the single wait. They overlap instead of
                    // running one after another.
                    dataToLoad.Add(m_ManagerList[i].Load());
                }

                yield return MultiRoutine.StartCoroutines(this, dataToLoad.ToArray());

                // Managers are created in list order, one per frame. Each entry's data is disposed
                // right after its only instantiation, so target must not be used again.
                for (int i = 0; i < m_ManagerList.Count; ++i) {
                    var data = m_ManagerList[i];
                    //-- Instantiate the asset object that we have loaded from assetbundle/local resources --//
                    InstantiateManager(data.target);
                    //-- It's good practice to release the memory footprint of the loaded prefabs right after the very first instantiation --//
                    data.Dispose();

                    //-- Consecutive instantiations were lagging, so wait one frame between them --//
                    yield return null;
                }
            }
            
            // One extra frame passes before the launcher reports ready. This also happens when
            // there was nothing to load.
            yield return null;
            // The flag is set before the event fires, so handlers that read IsInit see true.
            m_IsInit = true;
            //-- Once all managers explicitly set to initialize are created, execute OnManagersLaunched event if any subscribe --//
            if (OnManagersLaunched != null) {
                OnManagersLaunched();
            }
        }

        /// <summary>
        /// Call to launch the manager found within the RData
        /// </summary>
        /// <param name="aManagerPrefab"></param>
        private void InstantiateManager(UnityEngine.Object aManagerPrefab) {
            // instantiate the manager found
            m_Log.Log(string.Format("ManagerLauncher - InstantiateManager() instantiating {0}", aManagerPrefab.name), this);
            // The prefab must be a GameObject. For any other Object type, "as" yields null and the
            // next line throws NullReferenceException.
            GameObject lInstance = Instantiate(aManagerPrefab) as GameObject;
            lInstance.transform.ChangeParent(transform, true); // Make the manager object a child of this GameObject to keep a hierarchy tidy.
            m_Log.Log(string.Format("ManagerLauncher - InstantiateManager() instantiating {0} Complete!", aManagerPrefab.name), this);
        }

    }
}
