using System.Collections.Generic;

/// <summary>
/// Extension methods on lists and dictionaries.
/// </summary>
public static class ListExtensions {

    /// <summary>
    /// Adds the item if the list does not hold it yet.
    /// </summary>
    /// <returns>True if it was added.</returns>
    public static bool AddUnique<T>(this List<T> aList, T aItem) {
        if (aList.Contains(aItem)) {
            return false;
        }
        aList.Add(aItem);
        return true;
    }

    /// <summary>
    /// Adds each item the list does not hold yet.
    /// </summary>
    public static void AddRangeUnique<T>(this List<T> aList, IEnumerable<T> aItems) {
        foreach (T lItem in aItems) {
            aList.AddUnique(lItem);
        }
    }

    /// <summary>
    /// A new list with the same items (shallow copy).
    /// </summary>
    public static List<T> Clone<T>(this List<T> aList) {
        return new List<T>(aList);
    }

    /// <summary>
    /// True when both lists hold equal items in the same order (or both are null).
    /// </summary>
    public static bool IsListEqual<T>(List<T> aFirst, List<T> aSecond) {
        if (ReferenceEquals(aFirst, aSecond)) {
            return true;
        }
        if (aFirst == null || aSecond == null || aFirst.Count != aSecond.Count) {
            return false;
        }
        EqualityComparer<T> lComparer = EqualityComparer<T>.Default;
        for (int i = 0; i < aFirst.Count; i++) {
            if (!lComparer.Equals(aFirst[i], aSecond[i])) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A new dictionary with the same entries (shallow copy).
    /// </summary>
    public static Dictionary<TKey, TValue> Clone<TKey, TValue>(this Dictionary<TKey, TValue> aDictionary) {
        return new Dictionary<TKey, TValue>(aDictionary, aDictionary.Comparer);
    }

    /// <summary>
    /// Adds the entries of aOther whose key the dictionary does not hold yet. A null aOther adds nothing.
    /// </summary>
    public static void AddUnique<TKey, TValue>(this Dictionary<TKey, TValue> aDictionary, IDictionary<TKey, TValue> aOther) {
        if (aOther == null) {
            return;
        }
        foreach (KeyValuePair<TKey, TValue> lPair in aOther) {
            if (!aDictionary.ContainsKey(lPair.Key)) {
                aDictionary.Add(lPair.Key, lPair.Value);
            }
        }
    }
}
