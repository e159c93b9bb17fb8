using System;

namespace BelmeZa
{
    /// <summary>
    /// Allalor Event
    /// A list of listeners kept by value: a field never assigned is an empty event,
    /// so it can be invoked, cleared or added to without being created first.
    /// </summary>
    public struct AllalorEvent<T1, T2>
    {
        /// <summary>
        /// The listeners
        /// </summary>
        private Action<T1, T2> m_Listeners;

        public static AllalorEvent<T1, T2> operator +(AllalorEvent<T1, T2> aEvent, Action<T1, T2> aListener)
        {
            aEvent.m_Listeners += aListener;
            return aEvent;
        }

        public static AllalorEvent<T1, T2> operator -(AllalorEvent<T1, T2> aEvent, Action<T1, T2> aListener)
        {
            aEvent.m_Listeners -= aListener;
            return aEvent;
        }

        /// <summary>
        /// Calls every listener
        /// </summary>
        public void Invoke(T1 aArg1, T2 aArg2)
        {
            if (m_Listeners != null)
                m_Listeners(aArg1, aArg2);
        }

        /// <summary>
        /// Removes every listener
        /// </summary>
        public void Clear()
        {
            m_Listeners = null;
        }
    }
}
