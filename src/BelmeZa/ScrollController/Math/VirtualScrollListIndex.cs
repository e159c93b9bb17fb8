/*
 * This is a circular index range over Min..Max that starts at a chosen begin index and wraps
 * around. Min is 0 through the public API, and negative bounds are clamped to 0. The indexer maps
 * a zero-based step to the index that many steps after begin. The enumerator yields begin,
 * begin+1, and so on, wrapping from Max to Min and stopping before begin comes round again. The
 * object is its own enumerator, so GetEnumerator resets and returns this, and two enumerations
 * running at once share one cursor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollListIndex : IEnumerable<int>, IEnumerator<int>
    {
        private int m_Begin;
        private int m_Current;

        public VirtualScrollListIndex(int aMax, int aBegin) : this(0, aMax, aBegin)
        {
        }

        private VirtualScrollListIndex(int aMin, int aMax, int aBegin)
        {
            New(aMin, aMax, aBegin);
        }

        public int Min { get; private set; }

        public int Max { get; private set; }

        public void New(int aMax, int aBegin)
        {
            New(0, aMax, aBegin);
        }

        private void New(int aMin, int aMax, int aBegin)
        {
            Min = Mathf.Max(0, aMin);
            // Max is the last valid index, inclusive, so Count is Max - Min + 1.
            Max = Mathf.Max(0, aMax);
            m_Begin = aBegin;
            // int.MinValue marks the cursor as not started, so the next MoveNext yields m_Begin.
            m_Current = int.MinValue;
        }

        public int this[int aIndex]
        {
            // The modulo keeps the step within one range length. Example: with Max 4 and begin 3,
            // this[0] = 3, this[1] = 4, this[2] = 0, and this[6] equals this[1] = 4.
            get { return OffsetIndex((aIndex - Min) % (Max + 1 - Min)) + Min; }
        }

        private int OffsetIndex(int aIndex)
        {
            int aOut;
            // A single wrap is enough because the indexer has already reduced the step below the
            // range length.
            if (m_Begin + aIndex > Max)
                aOut = m_Begin + aIndex - Max - 1;
            else if (m_Begin + aIndex < Min)
                aOut = Max - Mathf.Abs(m_Begin + aIndex) + 1;
            else
                aOut = m_Begin + aIndex;
            return aOut;
        }

        public int Count
        {
            get { return Max - Min + 1; }
        }

        #region implemented abstract members of IEnumerator

        /// <summary>
        /// There is nothing to release, so the Dispose call made by foreach has no effect.
        /// </summary>
        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            if (m_Current == int.MinValue)
            {
                m_Current = m_Begin;
            }
            else
            {
                m_Current++;
                // Stepping past Max wraps back to Min.
                if (m_Current > Max)
                    m_Current = Min;
                // Reaching begin again means every index has been yielded once. Example: Max 2 and
                // begin 1 yield 1, 2, 0.
                if (m_Current == m_Begin)
                    return false;
            }
            return true;
        }

        public void Reset()
        {
            m_Current = int.MinValue;
        }

        public int Current
        {
            get { return m_Current; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        #endregion

        #region implemented abstract members of IEnumerable

        public IEnumerator<int> GetEnumerator()
        {
            Reset();
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
