using System;

namespace BelmeZa
{
    /// <summary>
    /// What a memory snapshot gathers and shows.
    /// </summary>
    [Flags]
    public enum SnapshotFlags
    {
        None = 0,
        ShowTotalMemoryUsage = 1 << 0,
        ShowInstances = 1 << 1,
        ShowInstancesMemory = 1 << 2,
        Diff = 1 << 3,
    }
}
