/*
 * Keeps a process-wide two-way map between GUID strings and RDataValue entries. The map is filled
 * from the RDataConfig resource when the class is first used and is extended at runtime by
 * AddValue. Beside it runs a reference-counted cache of Unity objects keyed by RData: AddToCache
 * registers or counts a user, UpdateCacheInstance stores the loaded object, and DisposeCache
 * releases one reference and drops the entry when none remain. Lookups give a default RDataValue
 * or an empty GUID instead of null.
 */
using ObreVik;
using OptimizedSerialization;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	public class RDataDictionary
	{
		/// <summary>
		/// Count starts at 1 because an entry is created for its first user; Loaded stays false
		/// until Update stores an instance.
		/// </summary>
		public class InstanceCount {

			UnityEngine.Object mInstance;
			int mCount = 1;
			bool mLoaded = false;

			public InstanceCount() {}

			public UnityEngine.Object Instance {
				get {
					return mInstance;
				}
				internal set {
					mInstance = value;
				}
			}

			public int Count {
				get {
					return mCount;
				}
				internal set {
					mCount = value;
				}
			}

			public bool Loaded {
				get {
					return mLoaded;
				}
				set {
					mLoaded = value;
				}
			}

			public void Update(UnityEngine.Object aInstance) {
				mInstance = aInstance;
				mLoaded = true;
			}
		}


		private static InternalLogWrapper mLogger;

		// Retrieving RDataValue with the GUID
		public static Dictionary<string, RDataValue> m_RDataDictionary = new Dictionary<string, RDataValue>();
		// Retrieving the GUID with an RDataValue
		public static Dictionary<RDataValue, string> m_ReversedDictionary = new Dictionary<RDataValue, string>();

		// Cache of RData instances, for AssetBundles
		static Dictionary<RData, InstanceCount> m_RDataInstances =  new Dictionary< RData, InstanceCount>();

		static ReadOnlyDictionary<RData, InstanceCount> m_ReadOnlyRDataInstances;

		public static ReadOnlyDictionary<RData, InstanceCount> ReadOnlyRDataInstances {
			get {
				return m_ReadOnlyRDataInstances;
			}
		}
		public static bool m_DictionaryValid { get; private set; }
		public static bool m_DictionaryLoaded { get; private set; }

		static RDataDictionary()
		{
			// Static field initializers run before this body, so the empty maps already exist when
			// LoadDictionary replaces or keeps them.
			if (!m_DictionaryLoaded)
			{
				LoadDictionary();
				m_DictionaryLoaded = true;
			}

			m_ReadOnlyRDataInstances = new ReadOnlyDictionary<RData, InstanceCount>(m_RDataInstances);
		}

		// This should not be used outside!
		internal static RDataValue GetRDataValue(string guid)
		{
			// A null, empty or unknown GUID gives a new default value rather than null.
			if (string.IsNullOrEmpty(guid))
			{
				return new RDataValue();
			}

			RDataValue item = null;
			if (!m_RDataDictionary.TryGetValue(guid, out item))
			{
				item = new RDataValue();
			}

			return item;
		}
		
		// This should not be used outside!
		internal static string FindGUID(RDataValue aValue)
		{
			// A null or unregistered value gives an empty string.
			if(aValue == null)
			{
				return string.Empty;
			}
			string GUID = string.Empty;
			if (!m_ReversedDictionary.TryGetValue(aValue, out GUID))
			{
				GUID = string.Empty;
			}

			return GUID;
		}

		internal static UnityEngine.Object GetRDataInstance(RData data) {
			if (m_RDataInstances.ContainsKey(data)) { 
				return m_RDataInstances [data].Instance;
			}

			return null;
		}

		internal static bool IsCacheLoaded(RData data) {
			if (m_RDataInstances.ContainsKey(data)) { 
				return m_RDataInstances [data].Loaded;
			}

			return false;
		}

		internal static RDataAddResult DisposeCache(RData data) {
			if (m_RDataInstances.ContainsKey(data)) {
				InstanceCount instanceCount = m_RDataInstances [data];

				// Adding the same data twice gives a Count of 2: the first dispose leaves 1, and
				// the second reaches 0 and removes the entry. Unknown data returns UnknownError.
				if (--instanceCount.Count <= 0) {
					m_RDataInstances [data].Instance = null;
					m_RDataInstances.Remove (data);
				}
				return RDataAddResult.None;
			}

			return RDataAddResult.UnknownError;
		}

		internal static bool AddToCache(RData data) {
			// Returns true only for the first registration; later calls only raise the count.
			if (m_RDataInstances.ContainsKey(data)) { // Already added
				m_RDataInstances[data].Count++;
				return false;
			}
			
			m_RDataInstances.Add (data, new InstanceCount());
			return true;
		}

		internal static RDataAddResult UpdateCacheInstance(RData data, UnityEngine.Object obj) {
			// Only an RData already registered can take an instance, so AddToCache must come first
			// or this returns None.
			if (m_RDataInstances.ContainsKey(data)) { 
				m_RDataInstances[data].Update(obj);
				return RDataAddResult.Added;
			}

			return RDataAddResult.None;
		}

		public static RDataAddResult AddValue(string aGUID, RDataValue aValue)
		{
			RDataAddResult addResult = RDataAddResult.Added;

			if(string.IsNullOrEmpty(aGUID))
			{
				mLogger.Error("You are trying to add a null GUID to the Dictionary, this is not allowed : " + aValue.ToString());
				return RDataAddResult.UnknownError;
			}

			// Let's be smart and use HashCode as a second key.
			if (m_ReversedDictionary.ContainsKey(aValue))
			{
				// A value already bound to a non-empty GUID is left unchanged and the call reports
				// None.
				if (!string.IsNullOrEmpty(m_ReversedDictionary[aValue]))
				{
					return RDataAddResult.None;
				}
				else // when game is loaded
				{
					// A value bound to an empty GUID is unbound so it can be bound again, and the
					// call reports Modified.
					addResult = RDataAddResult.Modified;
					m_ReversedDictionary.Remove(aValue);
				}
			}

			// Adding key is not good, this will cause issue when connecting RData and prefabs
			if (m_RDataDictionary.ContainsKey(aGUID))
			{
				// A GUID already in use is replaced by the value's name plus its hash code, so
				// "Door" with hash 42 becomes "Door42"; the reverse map stores this new key.
				aGUID = aValue.name + aValue.GetHashCode();
			}

			m_RDataDictionary.Add(aGUID, aValue);
			m_ReversedDictionary.Add(aValue, aGUID);

			return addResult;
		}

		private static void LoadDictionary()
		{			
			// The static constructor calls this first, so the logger that AddValue relies on is
			// created here.
			mLogger = mLogger ?? Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(RDataDictionary)));

			mLogger.Info("[RDataDictionary] Init - Log");

			RDataConfig lRDataConfig = IglooPath.LoadResource<RDataConfig>(IglooPath.RDATA_CONFIG);

			if(lRDataConfig != null)
			{
				m_RDataDictionary = new Dictionary<string, RDataValue>(lRDataConfig.m_RDataConfig.Count);
				m_ReversedDictionary = new Dictionary<RDataValue, string>(lRDataConfig.m_RDataConfig.Count);

				for (int i = 0; i < lRDataConfig.m_RDataConfig.Count; i++)
				{
					// Entries with no GUID are logged and skipped. Entries whose GUID or value is
					// already present are skipped without a message, so the first occurrence wins.
					if (lRDataConfig.m_RDataConfig[i].m_RDataGUID == null || lRDataConfig.m_RDataConfig[i].m_RDataGUID == string.Empty)
					{
						mLogger.Error("[RData] An entry value in the RData.asset is null ! : " + lRDataConfig.m_RDataConfig[i].m_Value.ToString());
					}
					else if (!m_RDataDictionary.ContainsKey(lRDataConfig.m_RDataConfig[i].m_RDataGUID) && !m_ReversedDictionary.ContainsKey(lRDataConfig.m_RDataConfig[i].m_Value))
					{
						m_RDataDictionary.Add(lRDataConfig.m_RDataConfig[i].m_RDataGUID, lRDataConfig.m_RDataConfig[i].m_Value);
						m_ReversedDictionary.Add(lRDataConfig.m_RDataConfig[i].m_Value, lRDataConfig.m_RDataConfig[i].m_RDataGUID);
					}
				}
			}
			else
			{
				// Without a config the maps stay empty, and every GUID lookup falls back to
				// default values.
				mLogger.Warn("Unable to load the RData Dictionary, RData in playmode will fail. Use iGloo/RData/Rebuild Dictionary in the editor.");
			}
		}
	}
}
