using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{

	/// <summary>A mapping between an enum and object instances which are
	/// serializable by Unity (see http://docs.unity3d.com/ScriptReference/SerializableAttribute.html).</summary>
	/// <remarks>
	/// This class has two usages. The first is for mapping shared static parameters to different enums,
	/// while the second usage is for mapping the same enum to different instances.
	/// <br/>
	/// For the first usage scenario it is best to create two sub-classes from this one, providing the
	/// key and value types respectively as demonstrated below.
	/// <code><![CDATA[
	/// [System.Serializable]
	/// public class ColorToPressure : EnumMapper<ColorKind, PressureLevel> {}
	/// ]]></code>
	/// <br/>
	/// For the second usage scenario it is best to keep the two types equal, by providing the two versions
	/// of the same enum type (key and value) as demonstrated below.
	/// <code><![CDATA[
	/// [System.Serializable]
	/// public class PressureToPressure : EnumMapper<PressureLevel, PressureLevel> {}
	/// ]]></code>
	/// <br/>
	/// Since we're dealing with Unity's serialization system, we can't serialize
	/// Dictionary objects (since these are actually C#'s, not Unity's). Instead we use a pair
	/// of lists in order to encapsulate the necessary functionality.
	/// <br/>
	/// Also, this mapping operates in a one-way fashion. That is, if mapping A to B, you cannot
	/// retrieve the mapping from B to A, since the backing Dictionary<,> does not support that.
	/// </remarks>
	[System.Serializable]
	public abstract class EnumMapper<T, U> : ScriptableObject, ISerializationCallbackReceiver
	{

		/// <summary>
		/// The two lists are parallel: index i of m_SerializedT maps to index i of m_SerializedU.
		/// They must stay the same length.
		/// </summary>
		[SerializeField] protected List<T>   m_SerializedT = new List<T>();
		[SerializeField] protected List<U>   m_SerializedU = new List<U>();

		/// <summary>
		/// Not serialized by Unity. This dictionary is rebuilt from the two lists on every
		/// deserialization.
		/// </summary>
		private Dictionary<T, U> m_Mapping = new Dictionary<T, U>();

		/// <summary>Creates an empty mapping.</summary>
		protected EnumMapper() {}

		/// <summary>Retrieves the object of type U, that this mapping is pointing to the provided key.</summary>
		public U this[T aKey]
		{ get { return m_Mapping[aKey]; } }

		#region ISerializationCallbackReceiver implementation

		public void OnAfterDeserialize()
		{
			// Syncing first drops keys that are no longer in the enum and adds new ones, so the
			// lists match T before the dictionary is built. Add throws on a duplicate key.
			UpdateFromEnum();
			m_Mapping = new Dictionary<T, U>(m_SerializedT.Count);
			for (int i = 0; i < m_SerializedT.Count; i++)
				m_Mapping.Add(m_SerializedT[i], m_SerializedU[i]);
		}

		private void UpdateFromEnum()
		{
			var lEnumVals = Enum.GetValues(typeof(T));

			// First remove any enums that no longer exist
			var lKeysCopy = new List<T>(m_SerializedT);
			// Iterates over a copy because entries are removed from m_SerializedT inside the loop.
			foreach (var lKey in lKeysCopy)
			{
				var lFound = false;
				foreach (var lEV in lEnumVals)
					if (lEV.Equals(lKey)) { lFound = true; break; }

				if (!lFound)
				{
					var lIdx = m_SerializedT.IndexOf(lKey);
					m_SerializedT.RemoveAt(lIdx);
					m_SerializedU.RemoveAt(lIdx);
				}
			}

			// Then add any new keys
			var lIdxS = 0;
			// Missing keys are inserted at their position in enum order. Example: enum {A,B,C}
			// with lists [A,C] inserts B at index 1, giving [A,B,C].
			foreach (T lKey in lEnumVals)
			{
				if (!m_SerializedT.Contains(lKey))
				{
					m_SerializedT.Insert(lIdxS, lKey);
					// A new key maps to default(U) until it is set in the inspector.
					m_SerializedU.Insert(lIdxS, default(U));
				}
				lIdxS++;
			}
		}

		/// <summary>
		/// The lists are the only serialized state, so there is nothing to write back.
		/// </summary>
		public void OnBeforeSerialize()
		{}

		#endregion
	}

}
