/*
 * Obsolete helpers that walk a GameObject's transform hierarchy depth-first, visiting each parent
 * before its children. SaveLayerHierarchy records every object's layer in that visit order, and
 * RestoreLayerHierarchy writes the layers back in the same order. A restore therefore matches the
 * saved list only if the hierarchy's shape and child order are unchanged in between.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ExtensionsMethods
{

#pragma warning disable 0618
    [Obsolete]
    public static class GameObjectExtension
    {

        [Obsolete("Use \"SetLayerOnChildren\" from \"BelmeZa\" instead")]
        public static void SetLayerRecursively(this GameObject a_GameObject, int a_Layer)
        {
            a_GameObject.layer = a_Layer;

            // Iterating a Transform yields only its direct children, so the recursion is what
            // reaches deeper levels.
            foreach (Transform child in a_GameObject.transform)
                SetLayerRecursively(child.gameObject, a_Layer);
        }

        [Obsolete("This method is no longer supported by iGloo. If you need it, copy it to your project instead")]
        public static void SaveLayerHierarchy(this GameObject a_GameObject, out List<int> a_Layers)
        {
            // A new list always replaces the caller's list, filled in pre-order, for example root,
            // child A, A's child, then child B.
            a_Layers = new List<int>();
            a_GameObject.ProcessSaveLayerChild(a_Layers);
        }


        private static void ProcessSaveLayerChild(this GameObject a_GameObject, List<int> a_Layers)
        {
            a_Layers.Add(a_GameObject.layer);

            foreach (Transform child in a_GameObject.transform)
                child.gameObject.ProcessSaveLayerChild(a_Layers);
        }


        [Obsolete("This method is no longer supported by iGloo. If you need it, copy it to your project instead")]
        public static void RestoreLayerHierarchy(this GameObject a_GameObject, List<int> a_Layers)
        {
            // The index is passed by ref so each recursive call takes the next saved layer; a list
            // shorter than the hierarchy makes the indexer throw.
            int currentLevelLayer = 0;
            a_GameObject.ProcessRestoreLayerChild(a_Layers, ref currentLevelLayer);
        }


        private static void ProcessRestoreLayerChild(this GameObject a_GameObject, List<int> a_Layers, ref int a_CurrentLevelLayer)
        {
            a_GameObject.layer = a_Layers[a_CurrentLevelLayer];
            a_CurrentLevelLayer++;
            foreach (Transform child in a_GameObject.transform)
                child.gameObject.ProcessRestoreLayerChild(a_Layers, ref a_CurrentLevelLayer);
        }


        [Obsolete("Use \"DoActionOnChildren\" from \"BelmeZa\" instead")]
        public static void DoActionRecursively(this GameObject a_GameObject, Action<GameObject> a_Methode)
        {
            // The action runs on the parent before any of its children.
            a_Methode(a_GameObject);
            foreach (Transform child in a_GameObject.transform)
                child.gameObject.DoActionRecursively(a_Methode);
        }
    }
}
