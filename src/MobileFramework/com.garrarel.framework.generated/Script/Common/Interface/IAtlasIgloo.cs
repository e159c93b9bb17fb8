/*
 * Looks up atlas RData and AtlasData by enum index, and lists every entry.
 */
using System.Collections.Generic;

namespace BelmeZa
{
    public interface IAtlasIgloo
    {
        RData GetEntry(int aEnumIndex);
        AtlasData GetAtlasData(int aEnumIndex);
        string name { get; }
        List<RData> AllAtlasRData { get; }
    }
}
