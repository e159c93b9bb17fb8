using System.Collections;
using System.Collections.Generic;

namespace ObreVik
{
	/// <summary>
	/// Read-only view of a dictionary: follows the changes of the dictionary it wraps.
	/// </summary>
	public class ReadOnlyDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		private readonly IDictionary<TKey, TValue> mDictionary;

		public ReadOnlyDictionary(IDictionary<TKey, TValue> aDictionary)
		{
			mDictionary = aDictionary;
		}

		public int Count
		{
			get { return mDictionary.Count; }
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return mDictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
