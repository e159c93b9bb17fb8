/*
 * Growable array wrapper whose Length can differ from its buffer size. Resize only ever grows the
 * buffer and, when auto-creation is on, fills empty slots with new T instances. ToArray trims the
 * buffer to Length and returns it.
 */
namespace BelmeZa
{
    using System;

    using UnityEngine;
	
    public class OptiList<T>
    {
        private T[] m_Buffer;
        private int m_Length;
		private bool m_AutoCreate = true;

        public OptiList(bool aAutoCreate)
        {
			m_AutoCreate = aAutoCreate;
            // Starts with one slot so that Resize(32) below takes the growing branch and fills all
            // 32 slots.
            m_Buffer = new T[1];
            this.Resize(32);
        }

		public OptiList()
			: this(true)
        {
        }

        public int Length
        {
            get { return m_Length; }
        }

        public void Resize(int length)
        {
            m_Length = length;

            // Shrinking only lowers m_Length: Resize(10) after 32 keeps 32 slots, and their
            // objects stay in place.
            if (m_Buffer.Length < m_Length)
            {
                Array.Resize<T>(ref m_Buffer, m_Length);
                
				if (m_AutoCreate)
				{
	                for (int i = 0; i < m_Length; i++)
	                {
	                    if ((object)m_Buffer[i] == null)
	                    {
	                        m_Buffer[i] = Activator.CreateInstance<T>();
	                    }
	                }
				}
            }
        }

        public T[] ToArray()
        {
            if (m_Length != m_Buffer.Length)
            {
                // Trimming drops every slot beyond Length, and the array returned is the internal
                // buffer itself.
                Array.Resize<T>(ref m_Buffer, m_Length);
            }

            return m_Buffer;
        }

        public T this[int i]
        {
            get { return m_Buffer[i]; }
            set { m_Buffer[i] = value; }
        }
    }
}
