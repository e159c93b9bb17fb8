/*
 * Pairs an RData reference with an enum value for serialized fields.
 */
using UnityEngine;
using OptimizedSerialization;

using AllalorAMFSerializer;


namespace BelmeZa
{
    [System.Serializable]
    public class RDataAndEnum<T>
    {
        public RData m_RData;
        public T m_Enum;
    }
}
