using System;
using UnityEngine;

/// <summary>
/// Extension methods of the framework on Unity objects, delegates and values.
/// </summary>
public static class ExtensionMethod {

    #region Transform / GameObject

    /// <summary>
    /// Changes the parent of a transform (Unity 4.3 form of Transform.SetParent).
    /// aWorldPositionStays: keep the world position, rotation and scale (true) or the local ones (false).
    /// </summary>
    public static void ChangeParent(this Transform aTransform, Transform aParent, bool aWorldPositionStays = true) {
        aTransform.SetParent(aParent, aWorldPositionStays);
    }

    /// <summary>
    /// Changes the parent of a GameObject's transform (see Transform.ChangeParent).
    /// </summary>
    public static void ChangeParent(this GameObject aGameObject, Transform aParent, bool aWorldPositionStays = true) {
        aGameObject.transform.ChangeParent(aParent, aWorldPositionStays);
    }

    /// <summary>
    /// The child GameObject of that name: among the direct children, or the whole hierarchy below if aRecursive.
    /// Returns null when there is none.
    /// </summary>
    public static GameObject GetChild(this GameObject aGameObject, string aName, bool aRecursive = false) {
        Transform lChild = aRecursive ? aGameObject.transform.FindChildByName(aName) : aGameObject.transform.Find(aName);
        return lChild != null ? lChild.gameObject : null;
    }

    /// <summary>
    /// The child GameObject of that name under the component's GameObject (see GameObject.GetChild).
    /// </summary>
    public static GameObject GetChild(this Component aComponent, string aName, bool aRecursive = false) {
        return aComponent.gameObject.GetChild(aName, aRecursive);
    }

    /// <summary>
    /// The first transform of that name in the hierarchy below aTransform (depth first), or null.
    /// </summary>
    public static Transform FindChildByName(this Transform aTransform, string aName) {
        foreach (Transform lChild in aTransform) {
            if (lChild.name == aName) {
                return lChild;
            }
            Transform lFound = lChild.FindChildByName(aName);
            if (lFound != null) {
                return lFound;
            }
        }
        return null;
    }

    #endregion

    #region Object

    /// <summary>
    /// True when the reference is null, or is a destroyed Unity object.
    /// </summary>
    public static bool IsNull(this object aObject) {
        UnityEngine.Object lUnityObject = aObject as UnityEngine.Object;
        if (!ReferenceEquals(lUnityObject, null)) {
            return lUnityObject == null;
        }
        return aObject == null;
    }

    public static bool IsNotNull(this object aObject) {
        return !aObject.IsNull();
    }

    #endregion

    #region Delegates

    /// <summary>
    /// Invokes the action if it has any listener.
    /// </summary>
    public static void SafeInvoke(this Action aAction) {
        if (aAction != null) {
            aAction();
        }
    }

    public static void SafeInvoke<T>(this Action<T> aAction, T aArg) {
        if (aAction != null) {
            aAction(aArg);
        }
    }

    public static void SafeInvoke<T1, T2>(this Action<T1, T2> aAction, T1 aArg1, T2 aArg2) {
        if (aAction != null) {
            aAction(aArg1, aArg2);
        }
    }

    #endregion

    #region Values

    /// <summary>
    /// True for a date never set (DateTime.MinValue, default of the type).
    /// </summary>
    public static bool IsNullDate(this DateTime aDate) {
        return aDate == DateTime.MinValue;
    }

    /// <summary>
    /// The colour as a rich text colour value: "#rrggbbaa".
    /// </summary>
    public static string ToColorTag(this Color aColor) {
        return string.Format("#{0:x2}{1:x2}{2:x2}{3:x2}", ToByte(aColor.r), ToByte(aColor.g), ToByte(aColor.b), ToByte(aColor.a));
    }

    private static int ToByte(float aValue) {
        return Mathf.Clamp(Mathf.RoundToInt(aValue * 255f), 0, 255);
    }

    #endregion
}
