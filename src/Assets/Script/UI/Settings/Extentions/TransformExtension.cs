/*
 * Obsolete transform helpers: reparenting that keeps local position, rotation and scale, and a
 * depth-first search for a transform by name.
 */
using UnityEngine;
using System;

namespace ExtensionsMethods
{
#pragma warning disable 0618
    public static class TransformExtension
    {

        [Obsolete("Use on of these: Unity 4.3 -> \"ChangeParent\" from \"BelmeZa\", Unity 4.6+ -> \"SetParent\" from \"Unity\"")]
        public static void SetParentKeepLocalInfo(this Transform transform, Transform parent)
        {
            // Local values are captured first because assigning parent keeps the world pose and so
            // alters these local values.
            Vector3 localPosition = transform.localPosition;
            Quaternion localRotation = transform.localRotation;
            Vector3 localScale = transform.localScale;

            transform.parent = parent.transform;

            // The saved local values are written back so the object keeps its pose relative to the
            // new parent.
            transform.localPosition = localPosition;
            transform.localRotation = localRotation;
            transform.localScale = localScale;
        }




        [Obsolete("Use \"FindChildByName\" from \"BelmeZa\" instead")]
        public static Transform FindChildRecursively(this Transform a_Tranform, string a_Name)
        {
            // The transform itself is checked before its children, so a matching root is returned;
            // otherwise the first match in pre-order wins, and null means none was found.
            if (a_Tranform.name == a_Name)
                return a_Tranform;
            else
            {
                Transform ret;
                foreach (Transform child in a_Tranform)
                    if ((ret = child.FindChildRecursively(a_Name)) != null)
                        return ret;
            }

            return null;
        }
    }
}
