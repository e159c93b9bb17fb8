using System.Collections;
using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// Coroutine helpers on MonoBehaviour.
    /// </summary>
    public static class MonoBehaviourExt {

        /// <summary>
        /// Starts a coroutine whose nested routines (IEnumerator, Coroutine, Coroutine&lt;T&gt;) are waited for.
        /// </summary>
        public static Coroutine StartCoroutineAdvanced(this MonoBehaviour aBehaviour, IEnumerator aRoutine) {
            //-- A behaviour of a loaded prefab, outside the scene (a screen's preloader), has its routine run by a persistent owner --//
            GameObject lObject = aBehaviour.gameObject;
            if (lObject != null && lObject.activeSelf && !lObject.activeInHierarchy && lObject.transform.parent == null) {
                if (s_RoutineOwner == null) {
                    GameObject lOwnerObject = new GameObject("AdvancedCoroutineOwner");
                    Object.DontDestroyOnLoad(lOwnerObject);
                    s_RoutineOwner = lOwnerObject.AddComponent<CoroutineOwner>();
                }
                return s_RoutineOwner.StartCoroutine(Advanced(aRoutine));
            }
            return aBehaviour.StartCoroutine(Advanced(aRoutine));
        }

        private static CoroutineOwner s_RoutineOwner;

        /// <summary>
        /// Starts a coroutine that keeps the last T it yields.
        /// </summary>
        public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour aBehaviour, IEnumerator aRoutine) {
            return new Coroutine<T>(aBehaviour, aRoutine);
        }

        private static IEnumerator Advanced(IEnumerator aRoutine) {
            while (aRoutine.MoveNext()) {
                object lYielded = aRoutine.Current;
                //-- A value-returning coroutine is waited for through its coroutine --//
                if (lYielded != null && lYielded.GetType().IsGenericType && lYielded.GetType().GetGenericTypeDefinition() == typeof(Coroutine<>)) {
                    lYielded = lYielded.GetType().GetField("coroutine").GetValue(lYielded);
                }
                yield return lYielded;
            }
        }
    }
}
