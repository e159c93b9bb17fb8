/*
 * Keeps UI screens in ordered stacks, one stack per layer, shows and hides them through
 * coroutines, and switches Unity levels, all from one scene singleton. Awake builds one parent
 * transform per configured layer. After that, each insert or removal recomputes camera depths,
 * hidden flags and input flags across the stacks. Change-screen, change-level and load-previous
 * requests each start a coroutine and enqueue a hashed PendingRoutines entry. Each coroutine waits
 * until its entry heads the queue and no other transition is running, so requests play one at a
 * time in call order. A history list of screens and levels feeds LoadPrevious, and a loading
 * screen set beforehand is consumed by the next change.
 */
#define LOG_ALL

using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using Thanos.Development.MCM.Tweaks;

namespace BelmeZa
{
    /// <summary>
    /// Screens are tracked as ScreenInfos records in m_CurrentScreens, keyed by layer id. Within
    /// one list, index order is ascending priority, and higher indexes draw on top because
    /// UpdateScreensDepth hands out camera depths in list order. Screens instantiated by the
    /// manager carry an RData. Screens registered through AddCamera carry a null RData, and that
    /// null is what later code checks before reparenting, moving or destroying a GameObject.
    /// </summary>
    public class ScreenManager : MonoBehaviour
    {
        #region Singleton
        /// <summary>
        /// The coroutine of the request that currently owns the transition slot. Waiting requests
        /// yield on it so they resume only after it ends.
        /// </summary>
        private Coroutine m_TransitionRoutine;
        /// <summary>
        /// Set by Awake, and the last Awake to run wins. Both static properties below read it
        /// directly.
        /// </summary>
        private static ScreenManager s_Instance;

        public static ScreenManager Instance
        {
            get
            {
                // A missing instance is only logged: the getter still returns null, so callers
                // that may run before Awake should test IsInstantiated first.
                if (s_Instance == null)
                {
                    Debug.LogError(string.Format("The MonoSingleton '{0}' was not found in the scene.", typeof(ScreenManager).ToString()));
                }
                return s_Instance;
            }
        }

        protected void Awake()
        {
            // A second manager logs an error and then takes over s_Instance. Nothing here disables
            // or destroys the first one, which keeps its own screens and layer parents.
            if (s_Instance != null)
            {
                Logger.ErrorFormat("{0} - Duplicate found initializing instance '{1}': an instance already exists, we expect that this manager work as a singleton.\nWill overwrite '{2}' by this new one",
                           typeof(ScreenManager).Name, GetType().Name, Instance.GetType().Name);
            }

            s_Instance = this;

            // Seeds the shared transition field, so a ChangeScreen or ChangeLevel call made right
            // after startup already has the default transition to play.
            if (m_UseDefaultTransition)
            {
                m_CurrentTransitionScreen = m_DefaultTransitionScreen;
            }

            // If the settings cannot be loaded, m_Layer stays null and m_LayerObjects stays empty.
            // Layer lookups, depth updates and input updates all walk m_Layer, so they expect this
            // load to have succeeded.
            LayerSettings lLayerSettings = LoadLayers();

            if (lLayerSettings != null)
            {
                m_Layer = lLayerSettings.m_Layers;

                for (int i = 0; i < m_Layer.Count; i++)
                {
                    // Each parent is named "index - layer name", for example "2 - Popup" for the
                    // third entry. The same list order later decides camera depth order and which
                    // layers block input to the layers before them.
                    Transform lNewLayerParent = new GameObject(string.Format("{0} - {1}", i, m_Layer[i].m_LayerName)).transform;
                    lNewLayerParent.ChangeParent(transform, true);
                    // Dictionary.Add throws on a duplicate key, so two configured layers sharing
                    // one LayerId stop Awake at this point.
                    m_LayerObjects.Add(m_Layer[i].LayerId, lNewLayerParent);
                }

                Logger.Info("Layers Ready");
            }
            else
            {
                Logger.Error("Layers file can't be found !");
            }
        }

        /// <summary>
        /// Written only by the wait loops when a request takes the transition slot. Other waiters
        /// yield on this value.
        /// </summary>
        public Coroutine TransitionRoutine
        {
            get { return m_TransitionRoutine; }
            set { m_TransitionRoutine = value; }
        }
        #endregion

        #region Inspector Fields
        /// <summary>
        /// The layer whose screens a screen change replaces. Its first entry (lowest priority) is
        /// the one written to the history list.
        /// </summary>
        public Layer m_MainLayer;
        /// <summary>
        /// ChangeScreen_Internal loads this level whenever the loaded level's name differs from its
        /// name, so screen changes always end up in this scene.
        /// </summary>
        public RData m_DefaultScreenScene;

        /// <summary>
        /// When true, ChangeScreen, ChangeLevel and LoadPrevious copy m_DefaultTransitionScreen
        /// into the shared transition field and play it.
        /// </summary>
        public bool m_UseDefaultTransition;
        public RData m_DefaultTransitionScreen;
        public Layer m_TransitionLayer;

        public Layer m_LoadingLayer;

        /// <summary>
        /// The depth given to the first camera of the lowest screen. Each further camera gets the
        /// next integer.
        /// </summary>
        public int m_BaseCameraDepth = 10;
        #endregion

        #region Layers
        /// <summary>
        /// The configured layers in settings order. This order sets draw order and input blocking,
        /// and it is not the same thing as the LayerId values.
        /// </summary>
        private List<LayerInfos> m_Layer;
        /// <summary>
        /// The parent transform for each layer id. Awake fills it, and InsertScreen adds entries
        /// for ids that were not configured.
        /// </summary>
        private readonly Dictionary<int, Transform> m_LayerObjects = new Dictionary<int, Transform>();
        #endregion

        #region Instantiated Screens
        /// <summary>
        /// Lists are created lazily by GetInsertPosition and are kept even when they become empty,
        /// so ContainsKey alone does not mean a layer has screens.
        /// </summary>
        private readonly Dictionary<int, List<ScreenInfos>> m_CurrentScreens = new Dictionary<int, List<ScreenInfos>>();
        #endregion
        #region Chaining Transition Helpers
        /// <summary>
        /// FIFO of requests waiting for the transition slot. An entry is removed only by its own
        /// coroutine's wait loop once it reaches the head.
        /// </summary>
        private readonly Queue<PendingRoutines> m_PendingTransitions = new Queue<PendingRoutines>();
        /// <summary>
        /// True while one request runs. Top-level change coroutines (hash not 0) and
        /// LoadPreviousScreenOrScene_Internal clear it when they finish.
        /// </summary>
        private bool m_IsInTransition;
        /// <summary>
        /// One shared field, written when a request is made and read when its coroutine runs. A
        /// request that waits in the queue therefore plays whatever transition the latest call
        /// stored.
        /// </summary>
        private RData m_CurrentTransitionScreen;
        /// <summary>
        /// True after a screen change and false after a level change. It decides whether history
        /// records the main layer's screen or the loaded level.
        /// </summary>
        private bool m_IsInScreenSystem = true;
        /// <summary>
        /// Set while LoadPrevious runs its nested change, so that change does not write history and
        /// only rewinds it.
        /// </summary>
        private bool m_IsInPreviousProcess;
        /// <summary>
        /// History stack holding ScreenInfos entries for screens and RData entries for levels. The
        /// last entry is what LoadPrevious returns to.
        /// </summary>
        private readonly List<object> m_PreviousScreens = new List<object>();
        #endregion
        #region Load Screen Helpers
        /// <summary>
        /// Set by LoadingScreen_SetLoading and taken (then cleared) by the next change coroutine
        /// that starts.
        /// </summary>
        private RData m_LoadingNextScreen;
        #endregion

        #region Events
        /// <summary>
        /// Level events pass the level's name: OnLevelChange fires after the request takes the
        /// slot, and OnLevelChanged fires after the level and transition are done.
        /// </summary>
        public static event Action<string> OnLevelChange;
        public static event Action<string> OnLevelChanged;
        public static event Action<RData, UIScreen> OnScreenLoaded;
        public static event Action<RData, UIScreen> OnScreenAnimationInDone;
        public static event Action<RData, UIScreen> OnScreenAnimationOutBegin;
        public static event Action<RData, UIScreen> OnScreenDestroyed;
        /// <summary>
        /// Fired on every polling pass of WaitForChangeScreenTransitionToEnd, so a request that
        /// waits several frames raises it several times.
        /// </summary>
        public static event Action<RData> OnScreenChangeRequest;
        public static event Action<RData, RData> OnScreenChangeBegin;
        public static event Action<RData, RData> OnScreenChangeEnd;
        /// <summary>
        /// Receives the UIScreenLoading that the loading screen handed back, or null if it never
        /// called back before its show finished.
        /// </summary>
        public static event Action<UIScreenLoading> OnLoadingScreenLoaded;
        #endregion

        #region IN/OUT STATIC
        /// <summary>
        /// Unlike Instance, this check logs nothing, which makes it suitable for code that runs
        /// when no manager may exist.
        /// </summary>
        public static bool IsInstantiated
        {
            get { return s_Instance != null; }
        }

        /// <summary>
        /// Also false when the manager's GameObject or one of its parents is inactive.
        /// </summary>
        public static bool IsEnabled
        {
            get { return s_Instance != null && s_Instance.gameObject.activeInHierarchy; }
        }
        #endregion

        #region Init
        /// <summary>
        /// Loads the LayerSettings from file.
        /// </summary>
        /// <returns>The LayerSettings asset, or null if it failed.</returns>
        public static LayerSettings LoadLayers()
        {
            // Returns the loader's result as is. Awake treats null as a missing settings file.
            LayerSettings lLayerSettings = IglooPath.LoadResource<LayerSettings>(IglooPath.SCREEN_MANAGER_LAYER);

            return lLayerSettings;
        }

        public Layer GetLayerByName(string aLayerName)
        {
            // Linear search by configured name. Each call returns a new Layer wrapper, or null
            // when no layer has that name.
            LayerInfos pLayer = m_Layer.Find((LayerInfos aL) => aL.m_LayerName == aLayerName);

            return pLayer != null ? new Layer(pLayer.LayerId) : null;
        }
        #endregion

        #region Cameras
        /// <summary>
        /// AddCamera registers a UIScreen that already exists in the scene, with a null RData.
        /// Because of that null it is never reparented, moved by UpdateScreensDepth or destroyed
        /// with its GameObject. This overload uses the screen's m_DefaultLayer, priority 0 and no
        /// hiding.
        /// </summary>
        public void AddCamera(UIScreen aCameraScreen)
        {
            ScreenInfos pInfos = new ScreenInfos(null, aCameraScreen.m_DefaultLayer, aCameraScreen, 0, false, null, null);

            InsertScreen(pInfos);
        }

        public void AddCamera(UIScreen aCameraScreen, Layer aLayer)
        {
            ScreenInfos pInfos = new ScreenInfos(null, aLayer, aCameraScreen, 0, false, null, null);

            InsertScreen(pInfos);
        }

        public void AddCamera(UIScreen aCameraScreen, Layer aLayer, int aPriority)
        {
            ScreenInfos pInfos = new ScreenInfos(null, aLayer, aCameraScreen, aPriority, false, null, null);

            InsertScreen(pInfos);
        }

        /// <summary>
        /// With aHideOther, InsertScreen hides the visible screens below this one on the same layer
        /// and disables their cameras.
        /// </summary>
        public void AddCamera(UIScreen aCameraScreen, Layer aLayer, int aPriority, bool aHideOther)
        {
            ScreenInfos pInfos = new ScreenInfos(null, aLayer, aCameraScreen, aPriority, aHideOther, null, null);

            InsertScreen(pInfos);
        }

        public void AddCamera(UIScreen aCameraScreen, int aPriority)
        {
            ScreenInfos pInfos = new ScreenInfos(null, aCameraScreen.m_DefaultLayer, aCameraScreen, aPriority, false, null, null);

            InsertScreen(pInfos);
        }

        public void AddCamera(UIScreen aCameraScreen, int aPriority, bool aHideOther)
        {
            ScreenInfos pInfos = new ScreenInfos(null, aCameraScreen.m_DefaultLayer, aCameraScreen, aPriority, aHideOther, null, null);

            InsertScreen(pInfos);
        }

        public void RemoveCamera(UIScreen aCameraScreen)
        {
            // Looks the screen up only on its m_DefaultLayer. The dictionary indexer throws
            // KeyNotFoundException when that layer has no list.
            ScreenInfos pInfos = m_CurrentScreens[aCameraScreen.m_DefaultLayer.m_LayerID].Find((ScreenInfos a) => a.m_UIScreen == aCameraScreen);

            DestroyScreen(pInfos);
        }
        #endregion

        #region Level Loading
        public Coroutine ChangeLevelWithTransition(string aLevel, RData aTransition)
        {
            // Wraps the level name in an RData so the string overloads share the RData path.
            return ChangeLevelWithTransition(new RData(String.Empty, aLevel, typeof(UnityEngine.Object)), aTransition);
        }

        public Coroutine ChangeLevelWithTransition(RData aLevel, RData aTransition)
        {
            // Stored in the shared transition field now, before the coroutine starts and long
            // before it runs.
            m_CurrentTransitionScreen = aTransition;
            // The hash pairs the target's text with the current real time. It is the id the wait
            // loop compares against the head of the queue.
            int pHash = (aLevel + Time.realtimeSinceStartup.ToString()).GetHashCode();
            Coroutine pRoutine = MonoBehaviourExt.StartCoroutineAdvanced(this, ChangeLevel_Internal(pHash, aLevel, true));
            // The entry is enqueued after the coroutine is started, but the wait loop keeps
            // polling, so it finds this entry on a later pass.
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pRoutine));

            return pRoutine;
        }

        public Coroutine ChangeLevelWithoutTransition(string aLevel)
        {
            return ChangeLevelWithoutTransition(new RData(String.Empty, aLevel, typeof(UnityEngine.Object)));
        }

        public Coroutine ChangeLevelWithoutTransition(RData aLevel)
        {
            int pHash = (aLevel + Time.realtimeSinceStartup.ToString()).GetHashCode();
            Coroutine pRoutine = MonoBehaviourExt.StartCoroutineAdvanced(this, ChangeLevel_Internal(pHash, aLevel, false));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pRoutine));

            return pRoutine;
        }

        public Coroutine ChangeLevel(string aLevel)
        {
            return ChangeLevel(new RData(String.Empty, aLevel, typeof(UnityEngine.Object)));
        }

        public Coroutine ChangeLevel(RData aLevel)
        {
            // Without the default flag, the stored transition is left untouched and the request
            // runs without one.
            if (m_UseDefaultTransition)
            {
                m_CurrentTransitionScreen = m_DefaultTransitionScreen;
            }

            int pHash = (aLevel + Time.realtimeSinceStartup.ToString()).GetHashCode();
            Coroutine pRoutine = MonoBehaviourExt.StartCoroutineAdvanced(this, ChangeLevel_Internal(pHash, aLevel, m_UseDefaultTransition));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pRoutine));

            return pRoutine;
        }

        /// <summary>
        /// Level change: waits for the slot, records history, optionally plays a loading screen,
        /// plays outros together with the transition intro, destroys the old screens, loads the
        /// level and removes the transition. aHash 0 marks a nested call from LoadPrevious.
        /// </summary>
        private IEnumerator ChangeLevel_Internal(int aHash, RData aLevel, bool aPlayTransition)
        {
            // The pending loading screen is taken at the start of the coroutine, before it waits
            // its turn, so it belongs to this request and not to one queued later.
            RData pLoading = m_LoadingNextScreen;
            m_LoadingNextScreen = null;
            // Nested calls skip the queue because their caller already holds the slot, and they
            // leave m_IsInTransition for that caller to clear.
            if (aHash != 0)
            {
                yield return StartCoroutine(WaitForChangeLevelTransitionToEnd(aHash));
            }

            if (OnLevelChange != null)
            {
                OnLevelChange(aLevel.name);
            }

            // The main layer's lowest-priority screen, or null when it has none. It is passed to
            // the loading screen as the screen being left.
            RData pPreviousScreen = m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID) && m_CurrentScreens[m_MainLayer.m_LayerID].Count > 0 ? m_CurrentScreens[m_MainLayer.m_LayerID][0].m_RData : null;
            if (m_IsInScreenSystem)
            {
                RegisterToPreviousScreens(m_MainLayer);
            }
            else
            {
                // After a level change there is no screen to record, so the current level name is
                // wrapped in an RData and recorded instead.
                pPreviousScreen = new RData(string.Empty, Application.loadedLevelName, typeof(UnityEngine.Object));
                RegisterToPreviousLevel(pPreviousScreen);
            }

            // PlayLoadingScreen returns only after the loading screen reports it has finished.
            if (!RData.IsNullOrEmpty(pLoading))
            {
                yield return MonoBehaviourExt.StartCoroutineAdvanced(this, PlayLoadingScreen(pLoading, aPlayTransition, false, pPreviousScreen, aLevel));
            }

            List<Coroutine> lHideRoutine = new List<Coroutine>();
            List<ScreenInfos> lOldScreens = new List<ScreenInfos>();
            if (m_IsInScreenSystem)
            {
                // Without a loading screen, every main-layer screen plays its outro and is
                // destroyed below. The copy in lOldScreens is taken first because DestroyScreen
                // removes entries from the live list.
                if (RData.IsNullOrEmpty(pLoading))
                {
                    if (m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID))
                    {
                        lOldScreens.AddRange(m_CurrentScreens[m_MainLayer.m_LayerID]);
                    }
                    lHideRoutine.Add(MonoBehaviourExt.StartCoroutineAdvanced(this, HideScreenLayer_Internal(m_MainLayer, false)));
                }
                else
                {
                    // With a loading screen, the nested screen change has already destroyed the
                    // main layer, so the only thing left to remove is the loading screen. It is
                    // found by RData on whichever layer holds it.
                    foreach (KeyValuePair<int, List<ScreenInfos>> lLayer in m_CurrentScreens)
                    {
                        ScreenInfos pScreen = lLayer.Value.Find(a => a.m_RData == pLoading);
                        if (pScreen == null)
                        {
                            continue;
                        }

                        lOldScreens.Add(pScreen);
                        break;
                    }

                    lHideRoutine.Add(MonoBehaviourExt.StartCoroutineAdvanced(this, HideScreen_Internal(lOldScreens[0], false)));
                }
            }

            // The transition intro runs at the same time as the outros, so it covers them while
            // they play.
            if (aPlayTransition && !RData.IsNullOrEmpty(m_CurrentTransitionScreen))
            {
                lHideRoutine.Add(ShowScreen(m_CurrentTransitionScreen, aLayer: m_TransitionLayer));
            }
            if (lHideRoutine.Count > 0)
            {
                yield return MultiRoutine.StartCoroutines(this, lHideRoutine.ToArray());
            }

            // Screens are destroyed only after every outro and the transition intro have finished.
            if (m_IsInScreenSystem)
            {
                foreach (ScreenInfos pScreen in lOldScreens)
                {
                    DestroyScreen(pScreen);
                }
            }

            yield return Data.LoadLevel(aLevel);

            // HideScreen(RData, Layer) plays the transition's outro and then destroys it.
            if (aPlayTransition && !RData.IsNullOrEmpty(m_CurrentTransitionScreen))
            {
                yield return HideScreen(m_CurrentTransitionScreen, m_TransitionLayer);
            }

            // After this point history records the level itself, not a screen, until a screen
            // change sets the flag back.
            m_IsInScreenSystem = false;

            if (aHash != 0)
            {
                m_IsInTransition = false;
            }

            if (OnLevelChanged != null)
            {
                OnLevelChanged(aLevel.name);
            }
        }

        /// <summary>
        /// Polls until this request is at the head of the queue and nobody holds the slot, then
        /// takes the slot and exposes its own coroutine as TransitionRoutine. While another request
        /// runs, it yields on that request's coroutine instead of single frames.
        /// </summary>
        private IEnumerator WaitForChangeLevelTransitionToEnd(int aHash)
        {
            while (true)
            {
                if (!m_IsInTransition && m_PendingTransitions.Count > 0 && m_PendingTransitions.Peek().m_RoutineId == aHash)
                {
                    PendingRoutines pDequeue = m_PendingTransitions.Dequeue();
                    TransitionRoutine = pDequeue.m_Routine;
                    m_IsInTransition = true;
                    break;
                }
                else if (m_IsInTransition)
                {
                    yield return TransitionRoutine;
                }
                else
                {
                    yield return null;
                }
            }
        }
        #endregion

        #region Screen Loading
        #region Change
        /// <summary>
        /// Instant changes pass aInOutCombo true: the new screen loads and plays its intro while
        /// the old ones play their outros, with no transition screen.
        /// </summary>
        public Coroutine ChangeScreenInstant(RData aScreen)
        {
            return ChangeScreenInstant(aScreen, null, null);
        }

        public Coroutine ChangeScreenInstant(RData aScreen, object aScreenInfos)
        {
            return ChangeScreenInstant(aScreen, aScreenInfos, null);
        }

        public Coroutine ChangeScreenInstant(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            int pHash = (aScreen + Time.realtimeSinceStartup.ToString()).GetHashCode();
            Coroutine pRoutine = MonoBehaviourExt.StartCoroutineAdvanced(this, ChangeScreen_Internal(pHash, aScreen, aScreenInfos, aCallback, false, true, false));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pRoutine));

            return pRoutine;
        }

        /// <summary>
        /// Same as ChangeScreenInstant, but returns a Coroutine&lt;UIScreen&gt; so the caller can
        /// read the screen that was shown.
        /// </summary>
        public Coroutine<UIScreen> ChangeAndGetScreenInstant(RData aScreen)
        {
            return ChangeAndGetScreenInstant(aScreen, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenInstant(RData aScreen, object aScreenInfos)
        {
            return ChangeAndGetScreenInstant(aScreen, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenInstant(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            int pHash = (aScreen + Time.realtimeSinceStartup.ToString()).GetHashCode();
            Coroutine<UIScreen> pCoRoutine = MonoBehaviourExt.StartCoroutine<UIScreen>(this, ChangeScreen_Internal(pHash, aScreen, aScreenInfos, aCallback, false, true, false));
            // The queue stores the wrapper's inner coroutine, which is what other requests yield
            // on while this one runs.
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pCoRoutine.coroutine));

            return pCoRoutine;
        }

        public Coroutine ChangeScreenWithTransition(RData aScreen, RData aTransition)
        {
            return ChangeScreenWithTransition(aScreen, aTransition, null, null);
        }

        public Coroutine ChangeScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos)
        {
            return ChangeScreenWithTransition(aScreen, aTransition, aScreenInfos, null);
        }

        public Coroutine ChangeScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos, Action<UIScreen> aCallback)
        {
            // Overwrites the shared transition field at call time, as the other WithTransition and
            // default variants do.
            m_CurrentTransitionScreen = aTransition;
            int pHash = (aScreen + Time.realtimeSinceStartup.ToString()).GetHashCode();
            Coroutine pRoutine = MonoBehaviourExt.StartCoroutineAdvanced(this, ChangeScreen_Internal(pHash, aScreen, aScreenInfos, aCallback, true, false, false));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pRoutine));

            return pRoutine;
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithTransition(RData aScreen, RData aTransition)
        {
            return ChangeAndGetScreenWithTransition(aScreen, aTransition, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos)
        {
            return ChangeAndGetScreenWithTransition(aScreen, aTransition, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos, Action<UIScreen> aCallback)
        {
            m_CurrentTransitionScreen = aTransition;
            int pHash = (aScreen + Time.realtimeSinceStartup.ToString()).GetHashCode();
            Coroutine<UIScreen> pCoRoutine = MonoBehaviourExt.StartCoroutine<UIScreen>(this, ChangeScreen_Internal(pHash, aScreen, aScreenInfos, aCallback, true, false, false));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pCoRoutine.coroutine));

            return pCoRoutine;
        }

        public Coroutine ChangeScreenWithoutTransition(RData aScreen)
        {
            return ChangeScreenWithoutTransition(aScreen, null, null);
        }

        public Coroutine ChangeScreenWithoutTransition(RData aScreen, object aScreenInfos)
        {
            return ChangeScreenWithoutTransition(aScreen, aScreenInfos, null);
        }

        public Coroutine ChangeScreenWithoutTransition(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            int pHash = (aScreen + Time.realtimeSinceStartup.ToString()).GetHashCode();
            // Runs with aPlayTransition false and aInOutCombo false: outros first, then the new
            // screen is loaded, then its intro plays.
            Coroutine pRoutine = MonoBehaviourExt.StartCoroutineAdvanced(this, ChangeScreen_Internal(pHash, aScreen, aScreenInfos, aCallback, false, false, false));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pRoutine));

            return pRoutine;
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithoutTransition(RData aScreen)
        {
            return ChangeAndGetScreenWithoutTransition(aScreen, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithoutTransition(RData aScreen, object aScreenInfos)
        {
            return ChangeAndGetScreenWithoutTransition(aScreen, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithoutTransition(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            int pHash = (aScreen + Time.realtimeSinceStartup.ToString()).GetHashCode();
            Coroutine<UIScreen> pCoRoutine = MonoBehaviourExt.StartCoroutine<UIScreen>(this, ChangeScreen_Internal(pHash, aScreen, aScreenInfos, aCallback, false, false, false));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pCoRoutine.coroutine));

            return pCoRoutine;
        }

        public Coroutine ChangeScreen(RData aScreen)
        {
            return ChangeScreen(aScreen, null, null);
        }

        public Coroutine ChangeScreen(RData aScreen, object aScreenInfos)
        {
            return ChangeScreen(aScreen, aScreenInfos, null);
        }

        public Coroutine ChangeScreen(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            // The default transition is stored and played only when m_UseDefaultTransition is set.
            // Otherwise the change plays no transition.
            if (m_UseDefaultTransition)
            {
                m_CurrentTransitionScreen = m_DefaultTransitionScreen;
            }
            int pHash = (aScreen + Time.realtimeSinceStartup.ToString()).GetHashCode();
            Coroutine pRoutine = MonoBehaviourExt.StartCoroutineAdvanced(this, ChangeScreen_Internal(pHash, aScreen, aScreenInfos, aCallback, m_UseDefaultTransition, false, false));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pRoutine));

            return pRoutine;
        }

        public Coroutine<UIScreen> ChangeAndGetScreen(RData aScreen)
        {
            return ChangeAndGetScreen(aScreen, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreen(RData aScreen, object aScreenInfos)
        {
            return ChangeAndGetScreen(aScreen, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreen(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            if (m_UseDefaultTransition)
            {
                m_CurrentTransitionScreen = m_DefaultTransitionScreen;
            }
            int pHash = (aScreen + Time.realtimeSinceStartup.ToString()).GetHashCode();
            Coroutine<UIScreen> pCoRoutine = MonoBehaviourExt.StartCoroutine<UIScreen>(this, ChangeScreen_Internal(pHash, aScreen, aScreenInfos, aCallback, m_UseDefaultTransition, false, false));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pCoRoutine.coroutine));

            return pCoRoutine;
        }

        /// <summary>
        /// Screen change. aPlayTransition shows the shared transition screen over the swap.
        /// aInOutCombo overlaps the new intro with the old outros. aIsLoading puts the new screen
        /// on the loading layer. aHash 0 skips the queue, history and the begin and end events.
        /// </summary>
        private IEnumerator ChangeScreen_Internal(int aHash, RData aScreen, object aScreenInfos, Action<UIScreen> aCallback, bool aPlayTransition, bool aInOutCombo, bool aIsLoading)
        {
            // Clearing here also means the nested call made by PlayLoadingScreen sees no pending
            // loading screen, so it does not start another one.
            RData pLoading = m_LoadingNextScreen;
            m_LoadingNextScreen = null;

            if (aHash != 0)
            {
                yield return StartCoroutine(WaitForChangeScreenTransitionToEnd(aHash, aScreen));
            }

            // The main layer's lowest-priority screen, or null. It is reported as the old screen
            // in OnScreenChangeBegin and OnScreenChangeEnd.
            RData pOldScreen = m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID) && m_CurrentScreens[m_MainLayer.m_LayerID].Count > 0 ? m_CurrentScreens[m_MainLayer.m_LayerID][0].m_RData : null;

            if (aHash != 0)
            {
                if (m_IsInScreenSystem)
                {
                    RegisterToPreviousScreens(m_MainLayer);
                }
                else
                {
                    pOldScreen = new RData(string.Empty, Application.loadedLevelName, typeof(UnityEngine.Object));
                    RegisterToPreviousLevel(pOldScreen);
                }
            }
            else if (m_IsInPreviousProcess && !m_IsInScreenSystem)
            {
                // In a nested LoadPrevious call made from a level, the old screen is reported as
                // the current level even though history is not written.
                pOldScreen = new RData(string.Empty, Application.loadedLevelName, typeof(UnityEngine.Object));
            }

            if (aHash != 0 && OnScreenChangeBegin != null)
                OnScreenChangeBegin(pOldScreen, aScreen);

            if (!RData.IsNullOrEmpty(pLoading))
            {
                // Runs the loading screen through a typed coroutine so its final yield, the break
                // data, can be read back through Value.
                Coroutine<LoadingBreakData> pLoadingScreenRoutine = MonoBehaviourExt.StartCoroutine<LoadingBreakData>(this, PlayLoadingScreen(pLoading, aPlayTransition, aInOutCombo, pOldScreen, aScreen));
                yield return pLoadingScreenRoutine.coroutine;

                LoadingBreakData pScreenBreaker = pLoadingScreenRoutine.Value;
                if (pScreenBreaker != null)
                {
                    // The loading screen can redirect the change: a non-null break data replaces
                    // the target screen, its init object and its callback.
                    aScreen = pScreenBreaker.m_Screen;
                    aScreenInfos = pScreenBreaker.m_Args;
                    aCallback = pScreenBreaker.m_Callback;
                }
            }

            List<ScreenInfos> lOldScreens = new List<ScreenInfos>();
            // With a loading screen, only the loading screen is removed. The main layer was
            // already cleared by the nested change that showed it.
            if (!RData.IsNullOrEmpty(pLoading))
            {
                foreach (KeyValuePair<int, List<ScreenInfos>> lLayers in m_CurrentScreens)
                {
                    ScreenInfos pScreen = lLayers.Value.Find(aS => aS.m_RData == pLoading);
                    if (pScreen == null)
                    {
                        continue;
                    }

                    lOldScreens.Add(pScreen);
                    break;
                }
            }
            else if (m_IsInScreenSystem && m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID))
            {
                // Main-layer screens are replaced only after a screen change. After a level change
                // the list stays empty and nothing is destroyed.
                lOldScreens.AddRange(m_CurrentScreens[m_MainLayer.m_LayerID]);
            }

            // The new screen gets priority 0 and no hiding, so it sits above any other priority-0
            // entries already on its layer.
            ScreenInfos pScreenInfos = new ScreenInfos(aScreen, aIsLoading ? m_LoadingLayer : m_MainLayer, null, 0, false, aScreenInfos, aCallback);

            // With no loading screen, the whole main layer plays its outro without being destroyed
            // yet. With one, the loading screen's outro plays. Index 0 is the loading screen found
            // above.
            List<Coroutine> lHideRoutines = new List<Coroutine>()
            {
                RData.IsNullOrEmpty(pLoading) ? MonoBehaviourExt.StartCoroutineAdvanced(this, HideScreenLayer_Internal(m_MainLayer, false)) : MonoBehaviourExt.StartCoroutineAdvanced(this, HideScreen_Internal(lOldScreens[0], false)),
            };

            // Unlike ChangeLevel_Internal, there is no empty check on the transition here:
            // whatever the shared field holds is shown.
            if (aPlayTransition)
            {
                lHideRoutines.Add(ShowScreen(m_CurrentTransitionScreen, aLayer: m_TransitionLayer));
            }

            if (!aPlayTransition && aInOutCombo)
            {
                // Started with aPlayTransition true, so the new screen's cameras come on and its
                // intro plays while the outros run.
                Coroutine<UIScreen> pShowRoutine = MonoBehaviourExt.StartCoroutine<UIScreen>(this, ShowScreen_Internal(pScreenInfos, true));
                lHideRoutines.Add(pShowRoutine.coroutine);

                yield return MultiRoutine.StartCoroutines(this, lHideRoutines.ToArray());

                // Yielding the UIScreen lets a Coroutine<UIScreen> caller read it, the same way
                // PlayLoadingScreen's last yield is read back through Value.
                yield return pShowRoutine.Value;

                // In the overlapped path, old screens are destroyed only after both the outros and
                // the new intro have ended.
                foreach (ScreenInfos pScreen in lOldScreens)
                {
                    DestroyScreen(pScreen);
                }
            }
            else
            {
                yield return MultiRoutine.StartCoroutines(this, lHideRoutines.ToArray());
            }

            // Screens live in the default screen scene, so coming from another level means loading
            // that scene before the new screen is instantiated.
            if (m_DefaultScreenScene.name != Application.loadedLevelName)
            {
                yield return Data.LoadLevel(m_DefaultScreenScene);
            }

            if (!aInOutCombo)
            {
                // In the sequential path, old screens are destroyed before the new one loads, so
                // the two never sit on the layer together.
                foreach (ScreenInfos pScreen in lOldScreens)
                {
                    DestroyScreen(pScreen);
                }

                // Shown without its intro, so its cameras stay off until the transition and the
                // intro are started together below.
                Coroutine<UIScreen> pShowRoutine = MonoBehaviourExt.StartCoroutine<UIScreen>(this, ShowScreen_Internal(pScreenInfos, false));
                yield return pShowRoutine.coroutine;


                yield return pShowRoutine.Value;
            }

            lHideRoutines.Clear();
            if (aPlayTransition)
            {
                lHideRoutines.Add(HideScreen(m_CurrentTransitionScreen, m_TransitionLayer));
            }

            // SetCameraEnabled comes before StartIntro so the intro is visible. The transition's
            // outro runs together with the new screen's intro.
            if (!aInOutCombo)
            {
                SetCameraEnabled(pScreenInfos, true);
                lHideRoutines.Add(pScreenInfos.m_UIScreen.StartIntro());
                yield return MultiRoutine.StartCoroutines(this, lHideRoutines.ToArray());

                if (OnScreenAnimationInDone != null)
                {
                    // In the overlapped path this event was already raised by ShowScreen_Internal,
                    // so it is raised here only for the sequential path.
                    OnScreenAnimationInDone(pScreenInfos.m_RData, pScreenInfos.m_UIScreen);
                }
            }
            else if (lHideRoutines.Count > 0)
            {
                yield return MultiRoutine.StartCoroutines(this, lHideRoutines.ToArray());
            }

            // Marks that history should record the main layer's screen from now on.
            m_IsInScreenSystem = true;

            // Only top-level requests release the slot. Nested calls leave it to
            // PlayLoadingScreen's caller or to LoadPreviousScreenOrScene_Internal.
            if (aHash != 0)
            {
                m_IsInTransition = false;
            }
            if (aHash != 0 && OnScreenChangeEnd != null)
                OnScreenChangeEnd(pOldScreen, aScreen);
        }

        /// <summary>
        /// Same slot-taking loop as WaitForChangeLevelTransitionToEnd, except that
        /// OnScreenChangeRequest is raised with the target on each pass.
        /// </summary>
        private IEnumerator WaitForChangeScreenTransitionToEnd(int aHash, RData aScreen)
        {
            while (true)
            {
                if (OnScreenChangeRequest != null)
                {
                    OnScreenChangeRequest(aScreen);
                }
                if (!m_IsInTransition && m_PendingTransitions.Count > 0 && m_PendingTransitions.Peek().m_RoutineId == aHash)
                {
                    PendingRoutines pDequeue = m_PendingTransitions.Dequeue();
                    TransitionRoutine = pDequeue.m_Routine;
                    m_IsInTransition = true;
                    break;
                }
                else if (m_IsInTransition)
                {
                    yield return TransitionRoutine;
                }
                else
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Shows the loading screen through a nested screen change on the loading layer, then waits
        /// for that screen to call the finished callback. The last value it yields is the break
        /// data, or null.
        /// </summary>
        private IEnumerator PlayLoadingScreen(RData aLoading, bool aPlayTransition, bool aInOutCombo, RData aPreviousScreen, RData aNextScreen)
        {
            bool bLoadingFinished = false;
            UIScreenLoading pLoadingScreen = null;
            LoadingBreakData pScreenToBreak = null;

            // Handed to the loading screen in its init infos. Whatever it receives is later
            // reported through OnLoadingScreenLoaded.
            Action<UIScreenLoading> pOnLoaded = (UIScreenLoading aScreen) =>
            {
                pLoadingScreen = aScreen;
            };

            // Handed to the loading screen in its init infos. Calling it ends the wait below. A
            // non-null screen argument turns the remaining change into a change to that screen.
            Action<RData, object, Action<UIScreen>> pOnFinished = (RData aScreen, object aObject, Action<UIScreen> aCallback) =>
            {
                bLoadingFinished = true;
                if (aScreen != null)
                {
                    pScreenToBreak = new LoadingBreakData(aScreen, aObject, aCallback);
                }
            };

            // The init object is the array of the two callbacks, the screen being left and the
            // screen coming next. Hash 0 means no queue wait and no history, since the outer
            // request already holds the slot.
            yield return MonoBehaviourExt.StartCoroutineAdvanced(this, ChangeScreen_Internal(0, aLoading, new object[] { pOnLoaded, pOnFinished, aPreviousScreen, aNextScreen }, null, aPlayTransition, aInOutCombo, true));

            if (OnLoadingScreenLoaded != null)
            {
                OnLoadingScreenLoaded(pLoadingScreen);
            }

            // Polled once per frame. If the loading screen never calls the finished callback, the
            // outer change waits here indefinitely.
            while (!bLoadingFinished)
            {
                yield return null;
            }

            yield return pScreenToBreak;
        }

        public void LoadingScreen_SetLoading(RData aLoadingScreen)
        {
            // Only the next change coroutine to start takes this value, so calling it twice before
            // a change keeps only the second screen.
            m_LoadingNextScreen = aLoadingScreen;
        }
        #endregion

        #region Screen Showing (without scene switching)
        /// <summary>
        /// ShowScreen overloads default to no init object, no callback, no layer (meaning the
        /// screen's own default layer), priority 0 and no hiding.
        /// </summary>
        public Coroutine ShowScreen(RData aScreen)
        {
            return ShowScreen(aScreen, null, null, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, Layer aLayer)
        {
            return ShowScreen(aScreen, null, null, aLayer, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object aInitInfos)
        {
            return ShowScreen(aScreen, aInitInfos, null, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object aInitInfos, Layer aLayer)
        {
            return ShowScreen(aScreen, aInitInfos, null, aLayer, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object aInitInfos, Action<UIScreen> aCallback)
        {
            return ShowScreen(aScreen, aInitInfos, aCallback, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object aInitInfos, int aPriority, bool aHideOther)
        {
            return ShowScreen(aScreen, aInitInfos, null, null, aPriority, aHideOther);
        }

        public Coroutine ShowScreen(RData aScreen, Action<UIScreen> aCallback)
        {
            return ShowScreen(aScreen, null, aCallback, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, Action<UIScreen> aCallback, Layer aLayer)
        {
            return ShowScreen(aScreen, null, aCallback, aLayer, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, Action<UIScreen> aCallback, int aPriority, bool aHideOther)
        {
            return ShowScreen(aScreen, null, aCallback, null, aPriority, aHideOther);
        }

        // No scene switching, only used for adding a screen by hand over the scene
        public Coroutine ShowScreen(RData aScreen, object aInitInfos, Action<UIScreen> aCallback, Layer aLayer, int aPriority, bool aHideOther)
        {
            // Adds a screen on top of the current ones without using the transition queue, so it
            // can run during a transition. The intro plays because aPlayTransition is true.
            ScreenInfos pScreen = new ScreenInfos(aScreen, aLayer, null, aPriority, aHideOther, aInitInfos, aCallback);
            return MonoBehaviourExt.StartCoroutineAdvanced(this, ShowScreen_Internal(pScreen, true));
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen)
        {
            return ShowAndGetScreen(aScreen, null, null, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, Layer aLayer)
        {
            return ShowAndGetScreen(aScreen, null, aLayer, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object aInitInfos)
        {
            return ShowAndGetScreen(aScreen, aInitInfos, null, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object aInitInfos, Layer aLayer)
        {
            return ShowAndGetScreen(aScreen, aInitInfos, aLayer, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object aInitInfos, int aPriority, bool aHideOther)
        {
            return ShowAndGetScreen(aScreen, aInitInfos, null, aPriority, aHideOther);
        }

        // No scene switching, only used for adding a screen by hand over the scene
        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object aInitInfos, Layer aLayer, int aPriority, bool aHideOther)
        {
            // Unlike ShowScreen, this path never takes a load callback: the screen is read from
            // the returned coroutine instead.
            ScreenInfos pScreen = new ScreenInfos(aScreen, aLayer, null, aPriority, aHideOther, aInitInfos, null);
            return MonoBehaviourExt.StartCoroutine<UIScreen>(this, ShowScreen_Internal(pScreen, true));
        }

        /// <summary>
        /// Loads and instantiates a screen, registers it through InsertScreen, fires the load
        /// callbacks, yields the UIScreen and, if asked, enables its cameras and plays the intro.
        /// The RData is disposed at the end unless it was empty.
        /// </summary>
        private IEnumerator ShowScreen_Internal(ScreenInfos aScreen, bool aPlayTransition)
        {
            if (RData.IsNullOrEmpty(aScreen.m_RData))
            {
                Logger.Error("ShowScreen_Internal - RData is null : " + aScreen.m_RData);
                yield break;
            }

            Logger.Debug("ShowScreen_Internal - Loading RData : " + aScreen.m_RData);

            if (aScreen.m_Layer != null)
            {
                // With an explicit layer, input blocking is applied before the asset loads. The
                // screen itself is not in the list yet, and its missing UIScreen means only the
                // other screens' flags change.
                int pInsertPosition = GetInsertPosition(aScreen.m_Priority, aScreen.m_Layer);
                UpdateInputLayers_OnAddScreen(aScreen.m_Layer, aScreen, pInsertPosition);
            }

            yield return aScreen.m_RData.Load();

            if (aScreen.m_RData.target != null)
            {
                Logger.Debug("ShowScreen_Internal - Instantiate : " + aScreen.m_RData.target);
                // The cast yields null when the target is not a GameObject, and in that case
                // nothing is registered.
                GameObject pScreenObject = Instantiate(aScreen.m_RData.target) as GameObject;

                if (pScreenObject != null)
                {
                    // The instance takes the RData name, so the clone suffix Unity adds is not in
                    // the hierarchy name.
                    pScreenObject.name = aScreen.m_RData.name;

                    Logger.Debug("ShowScreen_Internal - Screen Object : " + pScreenObject, pScreenObject);

                    aScreen.m_UIScreen = pScreenObject.GetComponent<UIScreen>();

                    if (aScreen.m_UIScreen != null)
                    {
                        // Cameras start disabled so nothing renders before the intro or before the
                        // caller enables them.
                        SetCameraEnabled(aScreen, false);

                        // If initinfo exists, add this information to the UIScreen
                        if (aScreen.m_ScreenInfos != null)
                        {
                            aScreen.m_UIScreen.InitInfos(aScreen.m_ScreenInfos);
                        }

                        // An explicit layer overrides the screen's default layer. Otherwise the
                        // screen's own default is used. Either way, m_DefaultLayer afterwards
                        // names the layer the screen is on, which lookups by UIScreen rely on.
                        if (aScreen.m_Layer != null)
                        {
                            aScreen.m_UIScreen.m_DefaultLayer = aScreen.m_Layer;
                        }
                        else
                        {
                            aScreen.m_Layer = aScreen.m_UIScreen.m_DefaultLayer;
                        }

                        InsertScreen(aScreen);

                        if (aScreen.m_OnScreenLoaded != null)
                        {
                            aScreen.m_OnScreenLoaded(aScreen.m_UIScreen);
                        }

                        if (OnScreenLoaded != null)
                        {
                            OnScreenLoaded(aScreen.m_RData, aScreen.m_UIScreen);
                        }

                        // Yielding the UIScreen before the intro lets typed callers get the screen
                        // as soon as it is registered.
                        yield return aScreen.m_UIScreen;

                        if (aPlayTransition)
                        {
                            SetCameraEnabled(aScreen, true);
                            yield return aScreen.m_UIScreen.StartIntro();

                            if (OnScreenAnimationInDone != null)
                            {
                                OnScreenAnimationInDone(aScreen.m_RData, aScreen.m_UIScreen);
                            }
                        }

                    }
                    else
                    {
                        // A prefab without UIScreen stays instantiated but is never registered, so
                        // the manager can neither hide nor destroy it.
                        Debug.LogWarning("The screen " + aScreen.m_RData + " doesn't contains a UIScreen script but has been instantiated with the ScreenManager.", pScreenObject);
                    }
                }
            }
            else
            {
                Debug.LogError("[ScreenManager.ShowScreen] The RData screen could not be loaded : " + aScreen.m_RData);
            }

            // Dispose is reached after success, after a failed load and after a missing UIScreen.
            // Only the empty-RData case returns before it.
            aScreen.m_RData.Dispose();
        }

        /// <summary>
        /// Returns the index after the last entry whose priority is not greater than the new one,
        /// so equal priorities stack in arrival order. For priorities [0, 0, 5], a new 0 goes to
        /// index 2 and a new 7 goes to index 3. The layer's list is created here if missing.
        /// </summary>
        private int GetInsertPosition(int aScreenPriority, Layer aLayer)
        {
            if (!m_CurrentScreens.ContainsKey(aLayer.m_LayerID))
            {
                m_CurrentScreens.Add(aLayer.m_LayerID, new List<ScreenInfos>());
            }

            int lInsertPosition = 0;
            for (; lInsertPosition < m_CurrentScreens[aLayer.m_LayerID].Count; lInsertPosition++)
            {
                if (m_CurrentScreens[aLayer.m_LayerID][lInsertPosition].m_Priority > aScreenPriority)
                {
                    break;
                }
            }

            return lInsertPosition;
        }

        /// <summary>
        /// Adds a screen at its priority slot, parents managed screens under the layer object,
        /// carries hidden state from above, applies hiding below, then refreshes depths and input
        /// flags.
        /// </summary>
        private void InsertScreen(ScreenInfos aScreen)
        {
            int pInsertPosition = GetInsertPosition(aScreen.m_Priority, aScreen.m_Layer);

            m_CurrentScreens[aScreen.m_Layer.m_LayerID].Insert(pInsertPosition, aScreen);

            if (aScreen.m_RData != null)
            {
                // A layer missing from the settings gets a parent here, named from the current
                // parent count and the layer id. Because it is not in m_Layer, UpdateScreensDepth
                // skips it.
                if (!m_LayerObjects.ContainsKey(aScreen.m_Layer.m_LayerID))
                {
                    Logger.WarnFormat("InsertScreen - The layer {0} isn't created in the manager. Verify that this Layer is part of the initial configuration.", aScreen.m_Layer);

                    Transform pNewLayerParent = new GameObject(string.Format("{0} - {1}", m_LayerObjects.Count, aScreen.m_Layer.m_LayerID)).transform;
                    pNewLayerParent.ChangeParent(transform, true);
                    m_LayerObjects.Add(aScreen.m_Layer.m_LayerID, pNewLayerParent);
                }

                aScreen.m_UIScreen.transform.ChangeParent(m_LayerObjects[aScreen.m_Layer.m_LayerID], true);
            }

            // A hidden screen directly above means a hiding screen is further up, so a screen
            // inserted under it starts hidden as well.
            if (pInsertPosition < m_CurrentScreens[aScreen.m_Layer.m_LayerID].Count - 1 && m_CurrentScreens[aScreen.m_Layer.m_LayerID][pInsertPosition + 1].m_IsHidden)
            {
                aScreen.m_IsHidden = true;
                SetCameraEnabled(aScreen, false);
            }

            if (aScreen.m_HideOther)
            {
                // Walks down from just below the new screen and stops at the first entry that is
                // already hidden, since everything beneath that one was hidden by an earlier
                // hiding screen.
                for (int i = pInsertPosition - 1; i >= 0; i--)
                {
                    if (!m_CurrentScreens[aScreen.m_Layer.m_LayerID][i].m_IsHidden)
                    {
                        m_CurrentScreens[aScreen.m_Layer.m_LayerID][i].m_IsHidden = true;
                        SetCameraEnabled(m_CurrentScreens[aScreen.m_Layer.m_LayerID][i], false);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            UpdateScreensDepth();

            UpdateInputLayers_OnAddScreen(aScreen.m_Layer, aScreen, pInsertPosition);

            OnScreenFinishedLoading(aScreen);
        }

        /// <summary>
        /// Hook for subclasses, called at the end of every insert, including the ones made by
        /// AddCamera.
        /// </summary>
        protected virtual void OnScreenFinishedLoading(ScreenInfos aScreen) { }

        /// <summary>
        /// Starts every outro on the layer together and waits for them. The screens are copied into
        /// pScreens first so destroying them afterwards does not change the list being read.
        /// </summary>
        private IEnumerator HideScreenLayer_Internal(Layer aLayerToHide, bool aDestroyScreens)
        {
            List<ScreenInfos> pScreens = new List<ScreenInfos>();
            List<Coroutine> lAnimationsOut = new List<Coroutine>();

            if (m_CurrentScreens.ContainsKey(aLayerToHide.m_LayerID))
            {
                foreach (ScreenInfos pScreen in m_CurrentScreens[aLayerToHide.m_LayerID])
                {
                    if (OnScreenAnimationOutBegin != null)
                    {
                        OnScreenAnimationOutBegin(pScreen.m_RData, pScreen.m_UIScreen);
                    }
                    pScreens.Add(pScreen);
                    lAnimationsOut.Add(pScreen.m_UIScreen.StartOutro());
                }

                yield return MultiRoutine.StartCoroutines(this, lAnimationsOut.ToArray());
            }

            if (!aDestroyScreens)
            {
                yield break;
            }

            foreach (ScreenInfos pScreen in pScreens)
            {
                DestroyScreen(pScreen);
            }
        }
        #endregion

        #region Screen Hiding (without scene switching)
        public Coroutine HideScreenLayer(Layer aLayer)
        {
            // Returns null when the layer has never held a screen, so callers yielding on the
            // result simply get no wait.
            if (!m_CurrentScreens.ContainsKey(aLayer.m_LayerID))
            {
                return null;
            }

            List<IEnumerator> pHideRoutines = new List<IEnumerator>(m_CurrentScreens[aLayer.m_LayerID].Count);
            foreach (ScreenInfos pScreen in m_CurrentScreens[aLayer.m_LayerID])
            {
                // Each screen plays its outro and is then destroyed, and all of them run together
                // through MultiRoutine.
                pHideRoutines.Add(HideScreen_Internal(pScreen, true));
            }

            return MultiRoutine.StartCoroutines(this, pHideRoutines.ToArray());
        }

        public Coroutine HideScreen(RData aScreen)
        {
            // Removes only the first match, in dictionary order, when the same RData is shown on
            // several layers.
            foreach (KeyValuePair<int, List<ScreenInfos>> pLayer in m_CurrentScreens)
            {
                ScreenInfos pScreen = pLayer.Value.Find((ScreenInfos aS) => aS.m_RData == aScreen);
                if (pScreen != null)
                {
                    return MonoBehaviourExt.StartCoroutineAdvanced(this, HideScreen_Internal(pScreen, true));
                }
            }

            Debug.LogError("[ScreenManager.HideScreen] No instance of " + aScreen + " is present in any existing layer.");
            return null;
        }

        public Coroutine HideScreen(UIScreen aScreen)
        {
            // Searches the screen's m_DefaultLayer, which ShowScreen_Internal sets to the layer
            // the screen was placed on.
            if (m_CurrentScreens.ContainsKey(aScreen.m_DefaultLayer.m_LayerID))
            {
                ScreenInfos pScreen = m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Find((ScreenInfos aS) => aS.m_UIScreen == aScreen);
                if (pScreen != null)
                {
                    return MonoBehaviourExt.StartCoroutineAdvanced(this, HideScreen_Internal(pScreen, true));
                }
            }

            Debug.LogError("[ScreenManager.HideScreen] No instance of " + aScreen.name + " is present on the layer " + aScreen.m_DefaultLayer);
            return null;
        }

        public Coroutine HideScreen(RData aScreen, Layer aLayer)
        {
            if (m_CurrentScreens.ContainsKey(aLayer.m_LayerID))
            {
                ScreenInfos pScreen = m_CurrentScreens[aLayer.m_LayerID].Find((ScreenInfos aS) => aS.m_RData == aScreen);
                if (pScreen != null)
                {
                    return MonoBehaviourExt.StartCoroutineAdvanced(this, HideScreen_Internal(pScreen, true));
                }
            }

            Debug.LogError("[ScreenManager.HideScreen] No instance of " + aScreen + " is present on the layer " + aLayer);
            return null;
        }

        private IEnumerator HideScreen_Internal(ScreenInfos aScreen, bool aDestroyScreen)
        {
            // Listeners hear about the outro before it starts, while the screen is still
            // registered.
            if (OnScreenAnimationOutBegin != null)
            {
                OnScreenAnimationOutBegin(aScreen.m_RData, aScreen.m_UIScreen);
            }

            yield return aScreen.m_UIScreen.StartOutro();

            if (aDestroyScreen)
            {
                DestroyScreen(aScreen);
            }
        }
        #endregion

        #region Screen Unloading
        /// <summary>
        /// Removes a screen: un-hides what it hid, updates input flags while the screen is still in
        /// its list, removes it and destroys managed GameObjects.
        /// </summary>
        private void DestroyScreen(ScreenInfos aScreen)
        {
            aScreen.m_IsDestroying = true;

            // A hidden hiding screen no longer covers anything, so only a visible one restores the
            // screens below it.
            if (aScreen.m_HideOther && !aScreen.m_IsHidden)
            {
                int lPosition = m_CurrentScreens[aScreen.m_Layer.m_LayerID].IndexOf(aScreen);

                lPosition--;
                for (; lPosition >= 0; lPosition--)
                {
                    if (!m_CurrentScreens[aScreen.m_Layer.m_LayerID][lPosition].m_IsHidden)
                    {
                        // Visible screens are skipped and hidden ones are revealed. The walk stops
                        // after revealing a screen that itself hides others, because everything
                        // below that one stays hidden by it.
                        continue;
                    }

                    m_CurrentScreens[aScreen.m_Layer.m_LayerID][lPosition].m_IsHidden = false;

                    // m_IsHidden is cleared first because SetCameraEnabled leaves cameras off
                    // while the flag is set.
                    SetCameraEnabled(m_CurrentScreens[aScreen.m_Layer.m_LayerID][lPosition], true);

                    if (m_CurrentScreens[aScreen.m_Layer.m_LayerID][lPosition].m_HideOther)
                    {
                        break;
                    }
                }
            }

            // Must run before Remove: the input logic counts the screen and reads its index within
            // the layer.
            UpdateInputLayers_OnRemoveScreen(aScreen.m_Layer, aScreen);

            m_CurrentScreens[aScreen.m_Layer.m_LayerID].Remove(aScreen);

            // Screens added through AddCamera keep their GameObject and are only unregistered.
            if (aScreen.m_RData != null)
            {
                Destroy(aScreen.m_UIScreen.gameObject);
            }

            Logger.Debug(String.Format("DestroyScreen - Screen destroyed : {0}", aScreen.m_RData), aScreen.m_UIScreen);

            if (OnScreenDestroyed != null)
            {
                OnScreenDestroyed(aScreen.m_RData, aScreen.m_UIScreen);
            }
        }
        #endregion

        #region Load Previous
        /// <summary>
        /// Records a level in history by name. An existing entry becomes the top, and everything
        /// after it is dropped. During LoadPrevious nothing is recorded.
        /// </summary>
        private void RegisterToPreviousLevel(RData aLevel)
        {
            if (m_IsInPreviousProcess)
            {
                return;
            }
            int lScreenRegisteredPosition = m_PreviousScreens.FindIndex((object aS) => aS is RData && ((RData)aS).name == aLevel.name);
            if (lScreenRegisteredPosition == -1)
            {
                m_PreviousScreens.Add(aLevel);
            }
            else if (lScreenRegisteredPosition != m_PreviousScreens.Count - 1)
            {
                // For history [A, B, C], registering B leaves [A, B], and registering D gives [A,
                // B, C, D].
                m_PreviousScreens.RemoveRange(lScreenRegisteredPosition + 1, m_PreviousScreens.Count - (lScreenRegisteredPosition + 1));
            }
        }

        /// <summary>
        /// Records the main layer's first screen by RData, with the same truncation rule as levels.
        /// An empty layer records nothing.
        /// </summary>
        private void RegisterToPreviousScreens(Layer aLayer)
        {
            if (m_IsInPreviousProcess)
            {
                return;
            }
            if (!m_CurrentScreens.ContainsKey(aLayer.m_LayerID) || m_CurrentScreens[aLayer.m_LayerID] == null || m_CurrentScreens[aLayer.m_LayerID].Count <= 0)
            {
                return;
            }
            // Index 0 is the lowest-priority screen, which is the one a screen change places on
            // the main layer.
            ScreenInfos pScreenToRegister = m_CurrentScreens[aLayer.m_LayerID][0];
            int lScreenRegisteredPosition = m_PreviousScreens.FindIndex((object aS) => aS is ScreenInfos && ((ScreenInfos)aS).m_RData == pScreenToRegister.m_RData);
            if (lScreenRegisteredPosition == -1)
            {
                m_PreviousScreens.Add(pScreenToRegister);
            }
            else if (lScreenRegisteredPosition != m_PreviousScreens.Count - 1)
            {
                m_PreviousScreens.RemoveRange(lScreenRegisteredPosition + 1, m_PreviousScreens.Count - (lScreenRegisteredPosition + 1));
            }
        }

        public Coroutine LoadPreviousWithoutTransition()
        {
            return LoadPreviousWithoutTransition(null, null);
        }

        public Coroutine LoadPreviousWithoutTransition(object aScreenInfos)
        {
            return LoadPreviousWithoutTransition(aScreenInfos, null);
        }

        public Coroutine LoadPreviousWithoutTransition(object aScreenInfos, Action<UIScreen> aCallback)
        {
            // The constant prefix plus the real time forms the queue id, which the internal
            // coroutine compares with the head of the queue.
            int pHash = ("LoadPrevious" + Time.realtimeSinceStartup).GetHashCode();
            Coroutine pRoutine = MonoBehaviourExt.StartCoroutineAdvanced(this, LoadPreviousScreenOrScene_Internal(pHash, aScreenInfos, aCallback, false));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pRoutine));

            return pRoutine;
        }

        public Coroutine LoadPreviousWithTransition(RData aTransition)
        {
            return LoadPreviousWithTransition(aTransition, null, null);
        }

        public Coroutine LoadPreviousWithTransition(RData aTransition, object aScreenInfos)
        {
            return LoadPreviousWithTransition(aTransition, aScreenInfos, null);
        }

        public Coroutine LoadPreviousWithTransition(RData aTransition, object aScreenInfos, Action<UIScreen> aCallback)
        {
            m_CurrentTransitionScreen = aTransition;
            int pHash = ("LoadPrevious" + Time.realtimeSinceStartup).GetHashCode();
            Coroutine pRoutine = MonoBehaviourExt.StartCoroutineAdvanced(this, LoadPreviousScreenOrScene_Internal(pHash, aScreenInfos, aCallback, true));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pRoutine));

            return pRoutine;
        }

        public Coroutine LoadPrevious()
        {
            return LoadPrevious(null, null);
        }

        public Coroutine LoadPrevious(object aScreenInfos)
        {
            return LoadPrevious(aScreenInfos, null);
        }

        public Coroutine LoadPrevious(object aScreenInfos, Action<UIScreen> aCallback)
        {
            if (m_UseDefaultTransition)
            {
                m_CurrentTransitionScreen = m_DefaultTransitionScreen;
            }
            int pHash = ("LoadPrevious" + Time.realtimeSinceStartup).GetHashCode();
            // With m_UseDefaultTransition false, the stored transition is ignored and the return
            // plays without one.
            Coroutine pRoutine = MonoBehaviourExt.StartCoroutineAdvanced(this, LoadPreviousScreenOrScene_Internal(pHash, aScreenInfos, aCallback, m_UseDefaultTransition));
            m_PendingTransitions.Enqueue(new PendingRoutines(pHash, pRoutine));

            return pRoutine;
        }

        /// <summary>
        /// Takes the slot with the same polling loop as the change coroutines, pops the last
        /// history entry and replays it through a nested change with hash 0, then releases the slot
        /// itself.
        /// </summary>
        private IEnumerator LoadPreviousScreenOrScene_Internal(int aHash, object aScreenInfos, Action<UIScreen> aCallback, bool aUseTransition)
        {
            while (true)
            {
                if (!m_IsInTransition && m_PendingTransitions.Count > 0 && m_PendingTransitions.Peek().m_RoutineId == aHash)
                {
                    PendingRoutines pDequeue = m_PendingTransitions.Dequeue();
                    TransitionRoutine = pDequeue.m_Routine;
                    m_IsInTransition = true;
                    break;
                }
                else if (m_IsInTransition)
                {
                    yield return TransitionRoutine;
                }
                else
                {
                    yield return null;
                }
            }
            // Set for the whole return so the nested change neither re-records the screen being
            // left nor truncates the history.
            m_IsInPreviousProcess = true;

            if (m_PreviousScreens.Count > 0)
            {
                if (m_PreviousScreens[m_PreviousScreens.Count - 1] is ScreenInfos)
                {
                    m_IsInPreviousProcess = true;
                    ScreenInfos pScreenToReload = m_PreviousScreens[m_PreviousScreens.Count - 1] as ScreenInfos;
                    // The entry is popped before the change runs. A ScreenInfos entry is replayed
                    // through its RData, so a new instance is created rather than the old one
                    // reused.
                    m_PreviousScreens.RemoveAt(m_PreviousScreens.Count - 1);

                    if (pScreenToReload != null)
                    {
                        // Hash 0 skips the queue, the begin and end events and the slot release,
                        // all of which this coroutine handles.
                        yield return MonoBehaviourExt.StartCoroutineAdvanced(this, ChangeScreen_Internal(0, pScreenToReload.m_RData, aScreenInfos, aCallback, aUseTransition, false, false));
                    }
                }
                else if (m_PreviousScreens[m_PreviousScreens.Count - 1] is RData)
                {
                    m_IsInPreviousProcess = true;
                    RData pSceneToReload = m_PreviousScreens[m_PreviousScreens.Count - 1] as RData;
                    m_PreviousScreens.RemoveAt(m_PreviousScreens.Count - 1);
                    yield return MonoBehaviourExt.StartCoroutineAdvanced(this, ChangeLevel_Internal(0, pSceneToReload, aUseTransition));
                }
            }
            else
            {
                Debug.LogError("ScreenManager.LoadPreviousScreen - No Previous screen or scene to load");
            }

            // Both flags are cleared even when the history was empty and nothing changed.
            m_IsInPreviousProcess = false;
            m_IsInTransition = false;
        }
        #endregion
        #endregion

        #region Useful
        /// <summary>
        /// Reapplies depths and the screen's stored input flag, for use after a screen has changed
        /// its camera list. It expects the screen's default layer to have a list, because the
        /// indexer throws otherwise.
        /// </summary>
        public void UpdateScreenCameras(UIScreen aScreen)
        {
            ScreenInfos pInfos = m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Find(screen => screen.m_UIScreen == aScreen);
            if (pInfos == null)
            {
                return;
            }

            UpdateScreensDepth();

            ChangeScreenInput(pInfos, pInfos.m_ReceiveInputs);
        }

        public bool ContainsScreen(UIScreen aScreen)
        {
            // Checks only the screen's m_DefaultLayer, consistent with HideScreen(UIScreen).
            return m_CurrentScreens.ContainsKey(aScreen.m_DefaultLayer.m_LayerID) && m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Exists(screen => screen.m_UIScreen == aScreen);
        }

        public bool ContainsScreen(RData aScreen, Layer aLayer)
        {
            return m_CurrentScreens.ContainsKey(aLayer.m_LayerID) && m_CurrentScreens[aLayer.m_LayerID].Exists(screen => screen.m_RData == aScreen);
        }

        public bool ContainsScreen(RData aScreen)
        {
            foreach (KeyValuePair<int, List<ScreenInfos>> pLayer in m_CurrentScreens)
            {
                if (pLayer.Value.Exists((screen) => screen.m_RData == aScreen))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsLayerActive(Layer aLayer)
        {
            // A layer with an empty list counts as inactive, the same as one never used.
            return m_CurrentScreens.ContainsKey(aLayer.m_LayerID) && m_CurrentScreens[aLayer.m_LayerID].Count != 0;
        }

        public UIScreen GetScreen(RData aScreen)
        {
            // Returns the first match in dictionary order when the RData is shown on several
            // layers.
            foreach (KeyValuePair<int, List<ScreenInfos>> pLayer in m_CurrentScreens)
            {
                ScreenInfos pScreen = pLayer.Value.Find(aS => aS.m_RData == aScreen);
                if (pScreen != null)
                {
                    return pScreen.m_UIScreen;
                }
            }

            return null;
        }

        public UIScreen GetScreen(RData aScreen, Layer aLayer)
        {
            if (!m_CurrentScreens.ContainsKey(aLayer.m_LayerID))
            {
                return null;
            }

            ScreenInfos pScreen = m_CurrentScreens[aLayer.m_LayerID].Find(aS => aS.m_RData == aScreen);
            return pScreen != null ? pScreen.m_UIScreen : null;
        }

        /// <summary>
        /// Gives every camera a unique increasing depth, walking layers in settings order and each
        /// layer's screens in list order, so later layers and higher-priority screens draw on top.
        /// Layers not in settings are skipped.
        /// </summary>
        private void UpdateScreensDepth()
        {
            int pCurrentCameraDepth = m_BaseCameraDepth;

            foreach (LayerInfos pLayer in m_Layer)
            {
                if (!m_CurrentScreens.ContainsKey(pLayer.LayerId))
                {
                    continue;
                }

                foreach (ScreenInfos pScreen in m_CurrentScreens[pLayer.LayerId])
                {
                    if (pScreen.m_RData != null)
                    {
                        // Managed screens are placed by the depth their first camera will get.
                        // With base 10, a screen with two cameras moves to (3300, 3300) with
                        // depths 10 and 11, and the next screen moves to (3900, 3900). A screen
                        // with no cameras does not advance the counter.
                        pScreen.m_UIScreen.transform.position = new Vector3((pCurrentCameraDepth + 1) * 300, (pCurrentCameraDepth + 1) * 300);
                    }

                    if (pScreen.m_UIScreen.m_ScreenCameras.Count == 0)
                    {
                        Logger.Error(string.Format("The screen {0} doesn't have a camera in its camera list.", pScreen.m_RData), pScreen.m_UIScreen);
                    }

                    foreach (Camera pCamera in pScreen.m_UIScreen.m_ScreenCameras)
                    {
                        pCamera.depth = pCurrentCameraDepth++;
                    }
                }
            }
        }

        /// <summary>
        /// Sets input flags for a screen being added. Any non-empty blocking layer later in
        /// settings order denies it input. Otherwise the first screen on a blocking layer takes
        /// input from lower layers, and a new top screen on a top-only layer takes input from the
        /// one below.
        /// </summary>
        private void UpdateInputLayers_OnAddScreen(Layer aLayer, ScreenInfos aScreen, int aInsertPosition)
        {
            if (m_Layer.Count == 0)
            {
                Debug.LogWarning(string.Format("{0}::UpdateInputLayers_OnAddScreen() - No Layer defined in this project.", typeof(ScreenManager).Name));
                return;
            }

            bool pAllowScreenInputs = true;

            int lLayerPosition = m_Layer.FindIndex((LayerInfos aL) => aL.LayerId == aLayer.m_LayerID);

            if (lLayerPosition == -1)
            {
                Debug.LogWarning(string.Format("{0}::UpdateInputLayers_OnAddScreen() - Layer with ID {1} wasn't found", typeof(ScreenManager).Name, aLayer.m_LayerID));
                return;
            }

            // Empty blocking layers do not count, so a blocking layer only denies input while it
            // shows something.
            for (int i = lLayerPosition + 1; i < m_Layer.Count; i++)
            {
                if (!m_Layer[i].m_BlockInputs || !m_CurrentScreens.ContainsKey(m_Layer[i].LayerId) || m_CurrentScreens[m_Layer[i].LayerId].Count <= 0)
                {
                    continue;
                }

                pAllowScreenInputs = false;
                break;
            }

            if (pAllowScreenInputs)
            {
                // Update Previous layers if blocked
                if (m_Layer[lLayerPosition].m_BlockInputs && m_CurrentScreens[aLayer.m_LayerID].Count <= 1)
                {
                    // Walks lower layers from the closest one down, clearing input from the top
                    // screen of top-only layers and from all screens otherwise. It stops after the
                    // first non-empty blocking layer, which already blocks everything under it.
                    for (int i = lLayerPosition - 1; i >= 0; i--)
                    {
                        if (!m_CurrentScreens.ContainsKey(m_Layer[i].LayerId) || m_CurrentScreens[m_Layer[i].LayerId].Count <= 0)
                        {
                            continue;
                        }

                        for (int j = m_CurrentScreens[m_Layer[i].LayerId].Count - 1; j >= 0; j--)
                        {
                            ChangeScreenInput(m_CurrentScreens[m_Layer[i].LayerId][j], false);

                            if (m_Layer[i].m_InputOnTopOnly)
                            {
                                break;
                            }
                        }

                        if (m_Layer[i].m_BlockInputs)
                        {
                            break;
                        }
                    }
                }
                else if (m_Layer[lLayerPosition].m_InputOnTopOnly
                    && m_CurrentScreens[aLayer.m_LayerID].Count > 1
                    && m_CurrentScreens[aLayer.m_LayerID].Count - 1 == aInsertPosition)
                {
                    // On a top-only layer, the screen just below the new top loses input. This
                    // applies only when the new screen lands at the highest index.
                    ChangeScreenInput(m_CurrentScreens[aLayer.m_LayerID][aInsertPosition - 1], false);
                }

                // Skipped during the early call from ShowScreen_Internal, when the screen has no
                // UIScreen yet.
                if (aScreen.m_UIScreen)
                {
                    ChangeScreenInput(aScreen, true);
                }
            }
            else
            {
                if (aScreen.m_UIScreen)
                {
                    ChangeScreenInput(aScreen, false);
                }
            }
        }

        /// <summary>
        /// Reverses the add logic when a screen that has input leaves. Its list still contains it,
        /// so counts include it.
        /// </summary>
        private void UpdateInputLayers_OnRemoveScreen(Layer aLayer, ScreenInfos aScreen)
        {
            if (!aScreen.m_ReceiveInputs)
            {
                return;
            }

            int lLayerPosition = m_Layer.FindIndex((LayerInfos aL) => aL.LayerId == aLayer.m_LayerID);

            if (m_CurrentScreens[aLayer.m_LayerID].Count > 1 && m_Layer[lLayerPosition].m_InputOnTopOnly)
            {
                int lCurrentScreenPosition = m_CurrentScreens[aLayer.m_LayerID].FindIndex((ScreenInfos aS) => aS == aScreen);

                if (lCurrentScreenPosition == m_CurrentScreens[aLayer.m_LayerID].Count - 1)
                {
                    // The removed screen was the top of a top-only layer, so the screen below it
                    // receives input.
                    ChangeScreenInput(m_CurrentScreens[aLayer.m_LayerID][lCurrentScreenPosition - 1], true);
                }
            }
            else if (m_CurrentScreens[aLayer.m_LayerID].Count == 1 && m_Layer[lLayerPosition].m_BlockInputs)
            {
                // The last screen of a blocking layer is leaving, so lower layers get input back.
                // The walk stops at the first blocking layer that still has screens.
                for (int i = lLayerPosition - 1; i >= 0; i--)
                {
                    if (m_CurrentScreens.ContainsKey(m_Layer[i].LayerId))
                    {
                        for (int j = m_CurrentScreens[m_Layer[i].LayerId].Count - 1; j >= 0; j--)
                        {
                            ChangeScreenInput(m_CurrentScreens[m_Layer[i].LayerId][j], true);

                            if (m_Layer[i].m_InputOnTopOnly)
                            {
                                break;
                            }
                        }
                    }

                    if (m_Layer[i].m_BlockInputs && m_CurrentScreens.ContainsKey(m_Layer[i].LayerId) && m_CurrentScreens[m_Layer[i].LayerId] != null && m_CurrentScreens[m_Layer[i].LayerId].Count > 0)
                    {
                        break;
                    }
                }
            }

            // The leaving screen always ends with input off, whichever branch ran.
            ChangeScreenInput(aScreen, false);
        }

        /// <summary>
        /// The base version only stores the flag. Subclasses override it to act on the flag, and
        /// the stored value is what RestoreScreenCamerasInputs and UpdateScreenCameras reapply.
        /// </summary>
        protected virtual void ChangeScreenInput(ScreenInfos aScreen, bool aAllowInput)
        {
            aScreen.m_ReceiveInputs = aAllowInput;
        }

        public void RestoreScreenCamerasInputs(UIScreen aScreen)
        {
            ScreenInfos pInfos = m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Find(screen => screen.m_UIScreen == aScreen);
            if (pInfos != null)
            {
                ChangeScreenInput(pInfos, pInfos.m_ReceiveInputs);
            }
        }

        /// <summary>
        /// Hidden screens keep their cameras off even when asked to enable them. A null entry in
        /// the camera list is logged and skipped.
        /// </summary>
        private static void SetCameraEnabled(ScreenInfos aScreen, bool aEnabled)
        {
            foreach (Camera pCamera in aScreen.m_UIScreen.m_ScreenCameras)
            {
                if (pCamera != null)
                {
                    pCamera.enabled = aEnabled && !aScreen.m_IsHidden;
                }
                else
                {
                    Logger.Warn("There is a null camera on this UIScreen Object : " + aScreen.m_UIScreen, aScreen.m_UIScreen);
                }
            }
        }
        #endregion

        #region Logger       
        private static InternalLogWrapper s_Logger;

        /// <summary>
        /// Gets the logger instance of the current manager
        /// </summary>
        private static InternalLogWrapper Logger
        {
            get
            {
                // Created on first use and cached for the whole type.
                return s_Logger ?? (s_Logger = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(ScreenManager), string.Empty)));
            }
        }
        #endregion

        #region Layer Serialization
        /// <summary>
        /// Serializable layer reference holding only the id. GetLayerByName and the ToString lookup
        /// resolve it against the configured layers.
        /// </summary>
        [Serializable]
        public class Layer
        {
            public int m_LayerID;

            public Layer() { }
            public Layer(int aLayerId)
            {
                m_LayerID = aLayerId;
            }

            /// <summary>
            /// For id 3 configured as "Popup" this returns "[Layer: m_LayerID=(3;Popup)]". It
            /// returns "(3;null)" for an unknown id and just "(3)" when the manager or its layers
            /// are missing. With no manager, the Instance getter also logs its error.
            /// </summary>
            public override string ToString()
            {
                string pLayerInfosString = string.Format("({0}", m_LayerID);

                if (Instance != null && Instance.m_Layer != null)
                {
                    LayerInfos pLayerInfo = Instance.m_Layer.Find((LayerInfos aL) => aL.LayerId == m_LayerID);

                    if (pLayerInfo != null)
                    {
                        pLayerInfosString += ";" + pLayerInfo.m_LayerName;
                    }
                    else
                    {
                        pLayerInfosString += ";null";
                    }
                }

                pLayerInfosString += ")";

                return string.Format("[Layer: m_LayerID={0}]", pLayerInfosString);
            }
        }
        #endregion

        #region ScreenInfos
        /// <summary>
        /// Per-screen record. m_RData is null for cameras registered by hand, m_IsHidden tracks
        /// hiding by screens above, and m_ReceiveInputs holds the current input flag.
        /// </summary>
        protected class ScreenInfos
        {
            public bool m_IsDestroying;
            public readonly RData m_RData;
            /// <summary>
            /// Layer is not readonly because ShowScreen_Internal fills it from the screen's default
            /// layer when none was given.
            /// </summary>
            public Layer m_Layer;
            public int m_Priority;
            public bool m_HideOther;
            public bool m_ReceiveInputs;
            public bool m_IsHidden;

            public UIScreen m_UIScreen;
            /// <summary>
            /// The init object passed to UIScreen.InitInfos. For loading screens it holds the
            /// callback array built in PlayLoadingScreen.
            /// </summary>
            public object m_ScreenInfos;
            public Action<UIScreen> m_OnScreenLoaded;

            public ScreenInfos(RData aRData, Layer aLayer, UIScreen aScreen, int aPriority, bool aHideOther, object aScreenInfos, Action<UIScreen> aOnScreenLoaded)
            {
                m_RData = aRData;
                m_Layer = aLayer;
                m_Priority = aPriority;
                m_HideOther = aHideOther;
                m_ScreenInfos = aScreenInfos;
                m_UIScreen = aScreen;
                m_OnScreenLoaded = aOnScreenLoaded;
            }
        }
        #endregion

        /// <summary>
        /// Queue entry pairing a request's hash with its coroutine, so the winning waiter can
        /// publish the coroutine as TransitionRoutine.
        /// </summary>
        private class PendingRoutines
        {
            public readonly int m_RoutineId;
            public readonly Coroutine m_Routine;

            public PendingRoutines(int aHash, Coroutine aRoutine)
            {
                m_RoutineId = aHash;
                m_Routine = aRoutine;
            }
        }

        #region debug bind triggers

        /// <summary>
        /// Debug trigger that flips the active state of the manager's child named "11 -
        /// FirstCamera", a name with the "index - name" form that Awake gives layer parents.
        /// </summary>
        [BindTrigger(Description = "Toggles the debug information layer UI")]
        private static void ToggleDebugInfoLayer(string unused = "")
        {
            ScreenManager instance = ScreenManager.Instance;

            GameObject child = instance.GetChild("11 - FirstCamera", true);
            if (child != null)
            {
                bool enabled = !child.activeSelf;
                child.SetActive(enabled);
            }
        }
        #endregion
    }
}
