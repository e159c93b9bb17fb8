using System.Collections;
using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// Runs several coroutines side by side and gives one coroutine that ends when they all have.
    /// </summary>
    public static class MultiRoutine {

        /// <summary>
        /// Waits for all the given coroutines (already started).
        /// </summary>
        public static Coroutine StartCoroutines(MonoBehaviour aOwner, Coroutine[] aRoutines) {
            return aOwner.StartCoroutine(WaitAll(aRoutines));
        }

        /// <summary>
        /// Starts all the given routines on aOwner and waits for them all.
        /// </summary>
        public static Coroutine StartCoroutines(MonoBehaviour aOwner, IEnumerator[] aRoutines) {
            Coroutine[] lStarted = new Coroutine[aRoutines.Length];
            for (int i = 0; i < aRoutines.Length; ++i) {
                lStarted[i] = aOwner.StartCoroutine(aRoutines[i]);
            }
            return StartCoroutines(aOwner, lStarted);
        }

        private static IEnumerator WaitAll(Coroutine[] aRoutines) {
            for (int i = 0; i < aRoutines.Length; ++i) {
                if (aRoutines[i] != null) {
                    yield return aRoutines[i];
                }
            }
        }
    }
}
