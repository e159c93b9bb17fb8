/*
 * Tracks a window Begin..End of list indices to display around a centre index Mid, capped at the
 * desired count and at the list length. SetMaxEnd and SetMid recompute the window and raise
 * NeedUpdate. The owner reads the window, then calls Updated to record the Previous values and
 * clear the flag.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollIndexBounds
    {
        private readonly int m_MaxDesiredCount;
        private int m_MaxEnd;

        public VirtualScrollIndexBounds(int aMaxDesiredCount)
        {
            m_MaxDesiredCount = aMaxDesiredCount;
            m_MaxEnd = -1;
            Mid = -1;
        }

        public int PreviousBegin { get; private set; }
        public int PreviousEnd { get; private set; }
        public int PreviousMid { get; private set; }

        public int Begin { get; private set; }
        public int End { get; private set; }
        public int Mid { get; private set; }
        public int MaxCount { get; private set; }

        public bool NeedUpdate { get; private set; }
        public bool MidIndexChanged { get { return Mid != PreviousMid; } }

        public void Updated()
        {
            PreviousBegin = Begin;
            PreviousEnd = End;
            PreviousMid = Mid;

            NeedUpdate = false;
        }

        public void SetMaxEnd(int aMaxEnd)
        {
            // An unchanged count leaves both the window and NeedUpdate as they are.
            if (m_MaxEnd == aMaxEnd) return;

            m_MaxEnd = aMaxEnd;
            MaxCount = Mathf.Min(m_MaxEnd, m_MaxDesiredCount);

            // With 4 items and a desired count of 10, MaxCount is 4, End is 4 and Begin is 0.
            End = MaxCount < m_MaxDesiredCount ? MaxCount : Begin + MaxCount;
            if (End >= m_MaxEnd)
            {
                End = m_MaxEnd;
                Begin = Mathf.Max(0, End - MaxCount);
            }
            
            NeedUpdate = true;
        }

        public void SetMid(int aValue)
        {
            var lMidIndexMoved = aValue - Mid;
            if (lMidIndexMoved == 0) return;

            Mid = aValue;

            // Centres the window on Mid and clamps it to the list. With a desired count of 10 and
            // 30 items, SetMid(12) gives Begin 7 and End 17. SetMid(28) first gives Begin 23 and
            // End 33; clamping then sets End to 30 and Begin to 20.
            Begin = MaxCount < m_MaxDesiredCount ? 0 : Mathf.Max(0, Mathf.FloorToInt(Mid - (MaxCount*0.5f)));
            End = MaxCount < m_MaxDesiredCount ? MaxCount : Begin + MaxCount;
            if (End >= m_MaxEnd)
            {
                End = m_MaxEnd;
                Begin = Mathf.Max(0, End - MaxCount);
            }

            NeedUpdate = true;
        }

        public bool Contains(int aIndex)
        {
            return aIndex >= Begin && aIndex < Mathf.Max(End, m_MaxDesiredCount);
        }
    }
}
