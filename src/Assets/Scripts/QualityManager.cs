/*
 * Picks a quality level for the device and keeps it. It measures frame rate while test objects run
 * and stores the result in the profile. Calibration instantiates a tester prefab, then
 * binary-searches the list of QualitySettings for the highest index whose measured FPS reaches the
 * target. Each change goes through ForceQuality_Internal, which can apply Unity's matching quality
 * level and raises OnQualityChange. The tested flag and the chosen index are saved through
 * ProfileManager, so a later non-forced calibration reuses them without measuring again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace BelmeZa {

	public class QualityManager : UnityEngine.MonoBehaviour {

		private const 	int 	s_SerializationVersion 	= 1;
		private const	string 	s_SaveFileName			= "QualityManager";

		private static System.Action				m_OnQualityTestBegin			= null;
		private static System.Action<int, QualitySettings>			m_OnQualityTestEnd			= null;
		private static System.Action<int, QualitySettings>			m_OnQualityChange			= null;
	
		public static event System.Action OnQualityTestBegin {
			add 	{	m_OnQualityTestBegin += value;		}
			remove 	{	m_OnQualityTestBegin -= value;	}
		}
		public static event System.Action<int, QualitySettings> OnQualityTestEnd {
			add 	{	m_OnQualityTestEnd += value;		}
			remove 	{	m_OnQualityTestEnd -= value;		}
		}
		public static event System.Action<int, QualitySettings> OnQualityChange {
			add 	{	m_OnQualityChange += value;		}
			remove 	{	m_OnQualityChange -= value;	}
		}

        #region Singleton
        
		private static QualityManager m_Instance = null;
		public static QualityManager Instance {
			get {
				if (m_Instance == null) {
					// When no instance has registered yet, the first one found in the scene is
					// adopted and its Awake is run immediately, so its list and current quality
					// are set before use.
					m_Instance =  UnityEngine.Object.FindObjectOfType (typeof(QualityManager)) as QualityManager;
					if(m_Instance != null) { m_Instance.Awake(); }
				}
				return m_Instance;
			}
		}
		
		void Awake () {
			if ( m_Instance == null) {
				m_Instance = this;
			} else if ( m_Instance != this) { 
				// A second manager destroys its own GameObject and returns before overwriting the
				// registered instance's state.
				UnityEngine.Object.DestroyImmediate(gameObject);
				UnityEngine.Debug.LogWarning("Problem during the creation, this manager already Exist " + typeof(QualityManager));
				return; 
			}

			m_InstantiatedObjects = new List<UnityEngine.GameObject>();
			// Calibration starts from the configured base index until saved data is loaded.
			m_CurrentQuality = m_BaseQuality;
		}

		protected virtual void OnDestroy () {
			if (m_Instance == this) { m_Instance = null; }
		}

        #endregion
        
        public List<QualitySettings> 	m_QualitySettings = new List<QualitySettings>(); 
                
        /// <summary>
        /// Frame rate that calibration treats as acceptable; a level passes when its rounded
        /// measured FPS is at least this value.
        /// </summary>
        public float	m_TargetFPS = 60;
		public float 	m_TimeAfterQualityChange = 0.5f;
		public float 	m_TimeForFpsCalculator = 2f;
		public int 		m_ForcedQuality = 0;
		public int		m_BaseQuality = 0;

		public bool		m_ManagerSetUnityQualitySettings = true;

		public RData 	m_QualityTestItem;
		public RData	m_FPSSaturator;

		private float 					m_CurrentFPS;
		private IQualityTester 			m_CurrentTester;
		private IQualityTester			m_CurrentSaturator;
		private int					 	m_CurrentQuality;
		private bool					m_QualityTested;
        private List<UnityEngine.GameObject> 	m_InstantiatedObjects;

		void Start () {
			// Registers load, save and reset callbacks for this save name with version 1, which
			// LoadQuality checks before reading, and then loads any stored values.
			ProfileManager.InstanceQuick.Register(s_SaveFileName, LoadQuality, SaveQuality, ResetQuality, s_SerializationVersion, false, false);
			ProfileManager.InstanceQuick.LoadDataFromFile(s_SaveFileName, false);
		}

		[UnityEngine.ContextMenu("ResetDefaultQuality")]
		private void ResetDefaultQuality() {
			ForceQuality (m_ForcedQuality); 
		}

		public int CurrentQuality { get { return m_CurrentQuality; } }

        public void StartQualityCalibration()  {
            StartQualityCalibration(false);
        }

        public void StartQualityCalibration(bool a_forcedCalibration) {

            // A non-forced call re-reads the profile. If a level was already tested, it reapplies
            // that level and raises begin and end without measuring.
            if (!a_forcedCalibration) {
                ProfileManager.InstanceQuick.LoadDataFromFile(s_SaveFileName, false);

                if (m_QualityTested) {
                    if (m_OnQualityTestBegin != null) { m_OnQualityTestBegin(); }
                    ForceQuality(m_CurrentQuality);
                    End();
                    return;
                }
            }
			
			StartCoroutine("QualityCalibration_Main");
		}

		public void StopQualityCalibration() {
			// Stops any running calibration, resets to the highest index, and then saves the state
			// as tested.
			StopAllCoroutines();
			ResetQuality ();
			SaveQualitySettings ();
		}

		// FPS SATURATOR 
		public void SaturateFPS(float a_TargetFPS, IQualityTester a_FPSSaturator) {
			// Only the first supplied saturator is kept; later arguments are ignored while one is
			// set.
			if (a_FPSSaturator != null && m_CurrentSaturator == null) { m_CurrentSaturator = a_FPSSaturator; }

			StartCoroutine ("FPSSaturator", a_TargetFPS);
		}


		private IEnumerator FPSSaturator(float a_TargetFPS) {
			float timeToProcess = 0;

			// Instantiate Saturator test prefabs
			if (m_CurrentSaturator == null) {
				// Without a supplied saturator, the configured prefab is loaded, instantiated and
				// tracked so that End can destroy it.
				yield return m_FPSSaturator.Load();
				UnityEngine.GameObject testItem = UnityEngine.Object.Instantiate (m_FPSSaturator.target) as UnityEngine.GameObject;
				m_InstantiatedObjects.Add(testItem);
				m_FPSSaturator.Dispose();
				m_CurrentSaturator 	= testItem.GetComponent (typeof(IQualityTester)) as IQualityTester;
			}

			float currentFps = 0;
			// Measures over two seconds and, while FPS is above the target, asks the saturator to
			// generate more objects, so the loop ends once the frame rate has dropped to the
			// target or below.
			do {
				Coroutine<float> fps = this.StartCoroutine<float>(FPSCalulator(2f));
				yield return fps.coroutine;
				currentFps = fps.Value;				
				
				if (currentFps > a_TargetFPS) {
					yield return this.StartCoroutineAdvanced (m_CurrentSaturator.GenerateObjects((x) => { timeToProcess = x; }));
				}
			} while (currentFps > a_TargetFPS)  ;
		}


        #region QualityCalibration
        private IEnumerator QualityCalibration_Main() {
            // Raises begin, then runs instantiation and the FPS search in sequence, each awaited,
            // before saving and raising end.
            if (m_OnQualityTestBegin != null) { m_OnQualityTestBegin(); }

            yield return StartCoroutine("QualityCalibration_Instantiate");
			yield return StartCoroutine ("QualityCalibration_FPSOptimizer");
			
			SaveQualitySettings ();
			End ();
		}

		private IEnumerator QualityCalibration_Instantiate() {			
			float timeToProcess = 0;

			// Instantiate Test test prefabs
			if (m_CurrentTester == null || (m_CurrentTester as UnityEngine.Object) == null) {
				yield return m_QualityTestItem.Load();
				UnityEngine.GameObject testItem = UnityEngine.Object.Instantiate (m_QualityTestItem.target) as UnityEngine.GameObject;
				m_InstantiatedObjects.Add(testItem);
				m_QualityTestItem.Dispose();
				m_CurrentTester 	= testItem.GetComponent (typeof(IQualityTester)) as IQualityTester;
			}
			yield return this.StartCoroutineAdvanced (m_CurrentTester.GenerateObjects((x) => { timeToProcess = x; }));
			UnityEngine.Debug.Log ("process time to instantiate : " + timeToProcess);			
		}


		/// <summary>
		/// Starts at the middle index, measures, and moves halfway toward the nearest tested index
		/// below (too slow) or above (fast enough), stopping when the next index has already been
		/// tested. With five settings: test 2 (fast enough) goes to ceil((2+4)/2)=3; if 3 is too
		/// slow, (3+2)/2=2 has been tested, so the loop stops and rolls back to 2.
		/// </summary>
		private IEnumerator QualityCalibration_FPSOptimizer() {
			m_CurrentFPS 					= 0f;
            // Highest index that reached the target; it stays 0 if none did, and it is the level
            // applied when the search ends.
            int m_LastMatchingQuality       = 0;

			List<int> testedQuality			= new List<int> ();

            ForceQuality_Internal(m_QualitySettings.Count / 2);
			yield return new UnityEngine.WaitForSeconds(m_TimeAfterQualityChange);
			
			while ( true ) {
				
				UnityEngine.Debug.Log("Tested quality : " + m_CurrentQuality + "/" + (m_QualitySettings.Count-1));
								
				m_CurrentTester.StartTest();
				
				Coroutine<float> fps = this.StartCoroutine<float>(FPSCalulator(m_TimeForFpsCalculator));
				yield return fps.coroutine;
				m_CurrentFPS = UnityEngine.Mathf.Round (fps.Value);
				
				m_CurrentTester.StopTest();
				testedQuality.Add(m_CurrentQuality);

				// while the current FPS is under the Target FPS
				if (m_CurrentFPS < m_TargetFPS) {
					// search the max nearest tested Quality
					int maxNearTested = 0;
					for(int a=0; a < testedQuality.Count; a++) {
						// Index 0 is never picked here, but it is already the default, so the
						// halving can still reach the lowest level.
						if(testedQuality[a] < m_CurrentQuality && testedQuality[a] > maxNearTested) { 
							maxNearTested = testedQuality[a];
						}
					}
					// half the quality between max nearest tested and current Quality
					int newQuality = (m_CurrentQuality + maxNearTested) / 2;
					// if new quality is already tested, leave the loop
					if(testedQuality.Contains(newQuality)){
						break;
					}

					ForceQuality_Internal(newQuality);
					
					yield return new UnityEngine.WaitForSeconds(m_TimeAfterQualityChange);
				}
				else {
                    // We need to know when the last performming quality setting is
                    if(m_CurrentQuality > m_LastMatchingQuality)
                         m_LastMatchingQuality = m_CurrentQuality;

					// Search the min nearest tested
					int minNearTested = m_QualitySettings.Count-1;				
					for(int b=0; b < testedQuality.Count; b++) {
						if(testedQuality[b] > m_CurrentQuality  && testedQuality[b] < minNearTested) { minNearTested = testedQuality[b]; }
					}
					// Half the quality between the min nearest tested and current Quality
					int newQuality = UnityEngine.Mathf.CeilToInt((m_CurrentQuality + minNearTested) / 2f);
					// if new quality is already tested, leave the loop
					if(testedQuality.Contains(newQuality)){
						break;
					}
					ForceQuality_Internal(newQuality);
					
					yield return new UnityEngine.WaitForSeconds(m_TimeAfterQualityChange);
				}
			}

            if (m_CurrentFPS < m_TargetFPS && m_CurrentQuality == 0)
            {
				UnityEngine.Debug.LogWarning("This device can't run the Quality test to the target FPS with the lowest Quality settings.");
            }

            // The search can end on a level that missed the target, so the best passing level is
            // applied again.
            if (m_CurrentQuality != m_LastMatchingQuality)
            {
                // roll back quality settings to the last matching quality
                ForceQuality_Internal(m_LastMatchingQuality);
            }

		}
        
        /// <summary>
        /// Counts frames against real time across the wait, e.g. 120 frames in 2.0 seconds gives
        /// 60. Callers read the final yielded value through Coroutine&lt;float&gt;.Value.
        /// </summary>
        private IEnumerator FPSCalulator(float a_TimeToCheck) {
			int frame 		= UnityEngine.Time.frameCount;
			float currentFPS 	= 0;
			float time		= UnityEngine.Time.realtimeSinceStartup;

			yield return new UnityEngine.WaitForSeconds(a_TimeToCheck);
			
			frame 		= UnityEngine.Time.frameCount - frame;
			time 		= UnityEngine.Time.realtimeSinceStartup - time;
			currentFPS	= (float)frame / time;

			UnityEngine.Debug.Log(currentFPS);

			yield return currentFPS;
		}

		/// <summary>
		/// Destroys test objects immediately in the editor and deferred at runtime, then reports
		/// the current index and its settings; the settings list must not be empty.
		/// </summary>
		private void End () {
			if(m_InstantiatedObjects != null) {
				foreach(UnityEngine.GameObject ditanciatedObject in m_InstantiatedObjects) {
					if(UnityEngine.Application.isEditor)
						UnityEngine.Object.DestroyImmediate(ditanciatedObject);
					else 
					    UnityEngine.Object.Destroy(ditanciatedObject);
				}
			}

			if(m_OnQualityTestEnd != null) { m_OnQualityTestEnd(m_CurrentQuality, m_QualitySettings[m_CurrentQuality]); }
		}

        #endregion
        #region Forcing Quality Settings
        public void ForceQuality(int a_Quality) {
			if (a_Quality >= 0 && a_Quality < m_QualitySettings.Count) {
				// Resetting to -1 stops ForceQuality_Internal from skipping an index equal to the
				// current one, so the level and the change event are always re-applied.
				m_CurrentQuality = -1;
				ForceQuality_Internal (a_Quality);
				//store this value as tested
				SaveQualitySettings ();
			}
		}

		private void ForceQuality_Internal(int a_Quality) {
			// Clamps to the valid range; with an empty list the value becomes -1 and the method
			// returns before applying anything.
			if (a_Quality < 0) {
				a_Quality = 0;
			}
			if (a_Quality >= m_QualitySettings.Count) {
				a_Quality = m_QualitySettings.Count - 1;
			}

			if (a_Quality == m_CurrentQuality) {
				return;
			}

			if (a_Quality < 0) { return; }

			m_CurrentQuality = a_Quality;

			if (m_ManagerSetUnityQualitySettings) {
				// GetUnityQualitySettings returns -1 when no Unity quality level has the
				// configured name.
				UnityEngine.QualitySettings.SetQualityLevel(m_QualitySettings[m_CurrentQuality].GetUnityQualitySettings());
			}
			if(m_OnQualityChange != null) { m_OnQualityChange(m_CurrentQuality, m_QualitySettings[m_CurrentQuality]); }
		}

		private void SaveQualitySettings() {
			m_QualityTested = true;
			ProfileManager.InstanceQuick.SaveDataToFile(s_SaveFileName, false);
		}
        #endregion

        #region Quality Settings RData interface

        public string[] GetMeshesQuality()
        {

            List<string> output = new List<string>();

            if (m_QualitySettings.Count > 0)
            {
                // Collects the distinct mesh suffixes between the base index and the current
                // index, walking in either direction: base 2 and current 0 gives indices 2, 1, 0,
                // and base 1 and current 3 gives 1, 2, 3.
                if (m_CurrentQuality < m_BaseQuality)
                {
                    for (int b = m_BaseQuality; b >= m_CurrentQuality && b >= 0; b--)
                    {
                        //if same meshes do not duplicated in the list
                        if (!output.Contains(m_QualitySettings[b].m_RDataSuffix))
                        {
                            output.Add(m_QualitySettings[b].m_RDataSuffix);
                        }
                    }
                }
                else
                {
                    //loop with the current quality
                    for (int b = m_BaseQuality; b <= m_CurrentQuality && b < m_QualitySettings.Count; b++)
                    {
                        //if same meshes do not duplicated in the list
                        if (!output.Contains(m_QualitySettings[b].m_RDataSuffix))
                        {
                            output.Add(m_QualitySettings[b].m_RDataSuffix);
                        }
                    }
                }
            }

            // An empty result becomes a single empty suffix, so callers always receive at least
            // one entry.
            if (output.Count == 0)
            {
                output.Add(string.Empty);
                UnityEngine.Debug.LogWarning("QualityManager - No Quality Settings in the manager...");
            }

            return output.ToArray();
        }

        #endregion



        #region Profile save
        private void ResetQuality() {
			// No Calibrated Quality , reset data
			ForceQuality_Internal(m_QualitySettings.Count - 1);
			m_QualityTested = false;
			ProfileManager.InstanceQuick.SaveDataToFile(s_SaveFileName, false);
		}
		
		private void SaveQuality(BinaryWriter a_Writer) {
			OptimizedSerialization.OptzSerializer<bool>.Write(a_Writer, m_QualityTested);
			OptimizedSerialization.OptzSerializer<int>.Write(a_Writer, m_CurrentQuality);
		}
		
		private void LoadQuality(BinaryReader a_Reader, int a_Version) {
			// Older saves are not read, so the values from Awake remain and are only clamped
			// below.
			if (a_Version >= 1) {
				OptimizedSerialization.OptzSerializer<bool>.Read(a_Reader, out m_QualityTested);
				OptimizedSerialization.OptzSerializer<int>.Read(a_Reader, out m_CurrentQuality);
			}
			
			if (m_CurrentQuality < 0) { m_CurrentQuality = 0; }
			if (m_CurrentQuality >= m_QualitySettings.Count) { m_CurrentQuality = m_QualitySettings.Count - 1; }
		}
        #endregion
    }
}
