using System.Collections;
using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// A coroutine that keeps the last value of type T it yielded.
    /// Yield "coroutine" to wait for it, then read Value.
    /// </summary>
    public class Coroutine<T> {

        //-- Public Variables --//

        /// <summary>
        /// The running coroutine, to yield on.
        /// </summary>
        public Coroutine coroutine;

        //-- Private Variables --//
        private T m_Value;

        public Coroutine(MonoBehaviour aOwner, IEnumerator aRoutine) {
            coroutine = aOwner.StartCoroutine(InternalRoutine(aRoutine));
        }

    #region Public Properties

        /// <summary>
        /// The last T the routine yielded (default(T) until then).
        /// </summary>
        public T Value {
            get { return m_Value; }
        }

    #endregion

        private IEnumerator InternalRoutine(IEnumerator aRoutine) {
            while (aRoutine.MoveNext()) {
                object lYielded = aRoutine.Current;
                if (lYielded is T) {
                    //-- A value, not something to wait for: keep it and go on --//
                    m_Value = (T)lYielded;
                    continue;
                }
                yield return lYielded;
            }
        }
    }
}
