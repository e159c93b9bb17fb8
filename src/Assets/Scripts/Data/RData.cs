/*
 * Identifies an asset by a GUID string and resolves its path, name and type through
 * RDataDictionary into an RDataValue. Loading, cache checks and availability checks go through the
 * static Data class, and the loaded object is read back from the dictionary's cache. Equality and
 * hashing use only the GUID, so two instances built differently but resolving to the same GUID
 * compare equal. Binary serialization writes the GUID followed by the resolved value.
 */
using UnityEngine;
using System;
using AllalorAMFSerializer;
using System.IO;
using OptimizedSerialization;

namespace BelmeZa
{
	[Serializable]
	public class RData : IOptzSerializable, IEquatable<RData> {
		
		// ----------------------------
		// -- INSTANCE PROPERTY
		#region Instance Property

		private InternalLogWrapper m_Log;
		
		private InternalLogWrapper Log			{
			get {
				return m_Log ?? (m_Log = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(RData), string.Empty))); 
			} 	
		} 	

		#endregion

		#region Fields

		[SerializeField]
		private String RDataGUID;

		/// <summary>
		/// Only affects logging: target warns when such an entry is read before it has been loaded
		/// into the cache.
		/// </summary>
		public bool m_ShouldBeLoadedAsync;

		/// <summary>
		/// Type resolved from the stored assembly-qualified name, kept after the first successful
		/// lookup.
		/// </summary>
		private Type m_CalculatedType;

		private RDataValue m_Data;

		/// <summary>
		/// Filled by the IsAvailable property so that target and Load can log the reason for a
		/// failure.
		/// </summary>
		private string m_IsAvailableErrorMessage;

		#endregion

		#region Constructors
		
		public RData() {
			RDataGUID = string.Empty;
		}
		
		/// <summary>
		/// Looks up path, name and type from the dictionary using the GUID.
		/// </summary>
		public RData(String guid) {
			RDataGUID = guid;
			m_Data = RDataDictionary.GetRDataValue(RDataGUID);
		}

		public RData(String aPath, String aName, Type aType) : this(aPath, aName, aType.AssemblyQualifiedName)
		{

		}

		/// <summary>
		/// Builds the value first and then asks the dictionary for the GUID that matches it, the
		/// reverse of the GUID constructor.
		/// </summary>
		public RData(String aPath, String aName, String aType)
		{
			m_Data = new RDataValue(aPath, aName, aType);
			RDataGUID = RDataDictionary.FindGUID(m_Data);
		}
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Outside the editor, the dictionary is only queried while the cached value is empty. In
		/// the editor, every access re-queries the dictionary, keeping the previous value when the
		/// lookup is empty, or creating an empty RDataValue when there is none.
		/// </summary>
		private RDataValue Data { 
			get 
			{
				//If we work in the real app, performance is important, avoid double checking
				// This is awful because even if it's technically less checks, this makes Editor and Actual app have two different behaviors.
				if (!Application.isEditor) {
					if (RDataValue.IsNullOrEmpty (m_Data)) {
						m_Data = RDataDictionary.GetRDataValue (RDataGUID);
					}
				} else {
					RDataValue val = RDataDictionary.GetRDataValue (RDataGUID);
					if (!RDataValue.IsNullOrEmpty (val)) {
						m_Data = val;
					} else if (m_Data == null) {
						m_Data = new RDataValue ();
					}
				}
				return m_Data;
			}
		}

		public string path {
			get 
			{
				return Data.path;
			}
		}

		public string name {
			get 
			{
				return Data.name;
			}
		}

		public string GUID
		{
			get
			{
				// Resolved lazily from the value when the GUID was never set, for example after
				// the parameterless constructor.
				if (string.IsNullOrEmpty(RDataGUID))
				{
					RDataGUID = RDataDictionary.FindGUID(m_Data);
				}
				return RDataGUID;
			}
		}

		public bool IsLoaded {
			get { 
				// Needs both a cache entry and a non-null object in it, so an entry that is still
				// loading reads as not loaded.
				return RDataDictionary.IsCacheLoaded(this) && RDataDictionary.GetRDataInstance(this) != null; 
			}
		}
		
		public bool IsAvailable {
			get { 
				return BelmeZa.Data.IsAvailable(this, out m_IsAvailableErrorMessage); 
			}
		}
		
		public Type type {
			get {
				// A null result from Type.GetType is not stored, so the lookup is repeated on the
				// next access.
				return m_CalculatedType ?? (m_CalculatedType = Type.GetType (Data.type)); 
			}
		}
		
		/// <summary>
		/// Returns the cached object when one exists. Otherwise it loads synchronously in play
		/// mode, uses the editor hook outside play mode, or returns null. An unavailable entry logs
		/// the stored error message and returns null.
		/// </summary>
		public UnityEngine.Object target { 
			get {
				if (IsAvailable)
				{
					if (string.IsNullOrEmpty (GUID))
					{
						Log.Warn (this.ToString() + " - the GUID of the requested target is null, test your RData with RData.IsNullOrEmpty before invoking .target or verify your RData values");
					}

					UnityEngine.Object cache = RDataDictionary.GetRDataInstance(this);

					if (cache == null)
					{
						if (m_ShouldBeLoadedAsync)
						{
							Log.Warn ("Your target " + this.ToString() + " is not cached but has flag ShouldBeLoadedAsync activate");
						}
						
						if (Application.isPlaying)
						{
							return BelmeZa.Data.GetResources(this);
						}
						else if (BelmeZa.Data.GetObjectInEditor != null)
						{
							return BelmeZa.Data.GetObjectInEditor(this);
						}
						else
						{
							return null;
						}
					}
					else
					{
						return cache;
					}
				} 
				else {
					Log.ErrorFormat(m_IsAvailableErrorMessage);
					return null;
				}
			}
		} 

		public Coroutine Load()
		{
			// Returns null without loading when the entry is unavailable or has no GUID, so
			// callers that yield on the result continue at once.
			if (IsAvailable)
			{
				if (!string.IsNullOrEmpty(GUID))
				{
					return BelmeZa.Data.LoadResources(this);
				}
			}
			else
			{
				Log.ErrorFormat(m_IsAvailableErrorMessage);
			}
			return null;
		}
		
		#endregion

		public void Dispose() {
			RDataDictionary.DisposeCache(this);
		}

		#region Conversion
		/// <summary>
		/// Splits on slashes and drops empty parts: "Prefabs/Others/Wall" gives path
		/// "Prefabs/Others" and name "Wall", and "/Wall/" gives path "" and name "Wall".
		/// </summary>
		public static RData FromPath(string aPath, Type aType)
		{
			string[] pathSeparated = aPath.Split(new string[] {"/"}, StringSplitOptions.RemoveEmptyEntries);
			int lastIndex = pathSeparated.Length - 1;
			string name = pathSeparated[lastIndex];
			string path = string.Join("/", pathSeparated, 0, lastIndex);

			return new RData (path, name, aType);
		}
		#endregion
		
		public bool Equals (RData aOther) {
			return aOther != null && this.GUID == aOther.GUID;
		}
		
		#region Override
		
		public override string ToString () {
			return string.Format ("[RData: path={0}, name={1}, type={2}, guid={3}]", path, name, type, GUID);
		}

		public override bool Equals(object aObject) {
			return aObject is RData && Equals(aObject as RData);
		}

		public override int GetHashCode ()
		{
			return GUID.GetHashCode ();
		}
		
		/// <summary>
		/// Two nulls are equal, and exactly one null is unequal; otherwise Equals compares GUIDs.
		/// </summary>
		public static bool operator == (RData a, RData b) {
			if (!ReferenceEquals(a, null)) {
				return a.Equals(b);
			} else if (!ReferenceEquals(b, null)) {
				return false;
			}
			return true;
		}

		public static bool operator != (RData a, RData b) {
			if (!ReferenceEquals(a, null)) {
				return !a.Equals(b);
			} else if (!ReferenceEquals(b, null)) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Checks the GUID and name, whereas ContainsData below checks path, name and type.
		/// </summary>
		public static bool IsNullOrEmpty(RData aData) {
			return aData == null || string.IsNullOrEmpty(aData.GUID) || string.IsNullOrEmpty(aData.name);
		}
		
		public static bool ContainsData(RData aData) {
			return aData != null && !string.IsNullOrEmpty(aData.path) && !string.IsNullOrEmpty(aData.name) && aData.type != null ;
		}

		#endregion
		

		public string ResourcesName
		{
			get
			{
				// With an empty path, only the name is used, so "Wall" at the root loads as "Wall"
				// rather than "/Wall".
				return string.IsNullOrEmpty(path) ? name : path + "/" + name;
			}
		}

		public string AssetBundleName
		{
			get
			{
				return name;
			}
		}

		#region Optz Interface Implementation
		
		
		/// <summary>
		/// Reads in the same order that WriteBinary writes: GUID first, then the value.
		/// </summary>
		IOptzSerializable IOptzSerializable.ReadBinary(BinaryReader aInput, int aVersion) 
		{
			OptzSerializer<string>.Read (aInput, out RDataGUID);
			OptzSerializerClass<RDataValue>.Read (aInput, out m_Data);
			
			return this;
		}
		
		void IOptzSerializable.WriteBinary(BinaryWriter aOutput) {
			OptzSerializer<string>.Write (aOutput, RDataGUID);
			// Writes the resolved Data property, not the raw field, so the current dictionary
			// lookup is what gets stored.
			OptzSerializerClass<RDataValue>.Write(aOutput, Data);
		}
		
		public int CurVersion { get { return 0; } }
		
		#endregion
	}
}
