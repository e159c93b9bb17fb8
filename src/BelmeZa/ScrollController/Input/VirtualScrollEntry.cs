/*
 * An entry pairs an RData with an arbitrary data object for one list entry. Both are fixed at
 * construction, and Destroy clears both, so later reads return null.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollEntry : IVirtualScrollEntry, IDestroyable
    {
        private object m_Data;
        private RData m_RData;

        public VirtualScrollEntry(RData aRData, object aData)
        {
            m_RData = aRData;
            m_Data = aData;
        }

        public virtual RData RData
        {
            get { return m_RData; }
        }

        public virtual object Data
        {
            get { return m_Data; }
        }

        public void Destroy()
        {
            m_Data = null;
            m_RData = null;
        }
    }
}
