/*
 * Writes MemorySnapshot and RDataSnapshot contents as semicolon-separated text, one row per line,
 * with a title line naming the flags. Each renderer checks the object's type in
 * ValidateRenderedType and casts it in DoRenderObject. The snapshot flags choose which blocks and
 * columns are written. Reading a snapshot's properties here runs its lazy Initialize, so rendering
 * can trigger the memory scan itself.
 */
using System.IO;

using log4net.ObjectRenderer;

using UnityEngine.Profiling;

namespace BelmeZa {
    public sealed class MemorySnapshotCsvRenderer : ObjectRendererSkeleton {
        /// <summary>
        /// Column separator for every row. Using a semicolon means thousands separators produced by
        /// N0 (for example "1,024") do not split a field.
        /// </summary>
        private readonly char SEPARATOR = ';';

        /// <summary>
        /// Check if this renderer supports rendering objects of the specified
        /// type
        /// </summary>
        /// <param name="aObj">The object to test that this renderer supports.</param>
        /// <returns><c>true</c> if this renderer supports the specified type.</returns>
        protected override bool ValidateRenderedType(object aObj) {
            return aObj is MemorySnapshot;
        }

        protected override void DoRenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter) {
            // The cast assumes ValidateRenderedType has already accepted the object; any other
            // type throws InvalidCastException here.
            MemorySnapshot lMemSnapshot = (MemorySnapshot)aObj;
            aWriter.WriteLine("MEMORY SNAPSHOT ({0:G})", lMemSnapshot.Flags);
            if(lMemSnapshot.Flags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage)) {
                // Mono sizes are nullable and are written without N0, so a size that was never
                // measured produces an empty field after the separator.
                aWriter.WriteLine("Mono Used Size{0}{1}", SEPARATOR, lMemSnapshot.MonoUsedSize);
                aWriter.WriteLine("Mono Heap Size{0}{1}", SEPARATOR, lMemSnapshot.MonoHeapSize);
                aWriter.WriteLine();
            }
            // With ShowInstancesMemory the summary table gains a MEMORY column. That column is
            // empty for a class whose Memory is null, which happens when ShowInstances was not
            // also set during the scan.
            if(lMemSnapshot.Flags.HasAllFlags(SnapshotFlags.ShowInstancesMemory)) {
                aWriter.WriteLine("TYPE{0}COUNT{0}MEMORY", SEPARATOR);
                foreach(ClassDetails lClassDetail in lMemSnapshot.ClassDetails) {
                    aWriter.WriteLine("{1}{0}{2}{0}{3}", SEPARATOR, lClassDetail.Type, lClassDetail.Count, lClassDetail.Memory);
                }
                aWriter.WriteLine();

                aWriter.WriteLine("SUPERCLASS{0}TYPE{0}NAME{0}INSTANCE ID{0}MEMORY", SEPARATOR);
                foreach(ClassDetails lClassDetail in lMemSnapshot.ClassDetails) {
                    // Classes scanned without ShowInstances have no instance list and add no rows
                    // to the per-instance table.
                    if(lClassDetail.Instances == null) continue;
                    foreach(ObjectDetails lInstance in lClassDetail.Instances) {
                        // The instance id is printed as eight hex digits of its 32-bit value, so
                        // -1234 becomes 0xFFFFFB2E.
                        aWriter.WriteLine("{1}{0}{2}{0}{3}{0}0x{4:X8}{0}{5}", SEPARATOR, lClassDetail.Type, lInstance.Type, lInstance.Name, lInstance.InstanceId, lInstance.Memory);
                    }
                }
            } else {
                // This branch writes the same two tables without memory columns. The instance
                // table still lists rows only for classes whose instances were recorded.
                aWriter.WriteLine("TYPE{0}COUNT", SEPARATOR);
                foreach(ClassDetails lClassDetail in lMemSnapshot.ClassDetails) {
                    aWriter.WriteLine("{1}{0}{2}", SEPARATOR, lClassDetail.Type, lClassDetail.Count);
                }
                aWriter.WriteLine();

                aWriter.WriteLine("SUPERCLASS{0}TYPE{0}NAME{0}INSTANCE ID", SEPARATOR);
                foreach(ClassDetails lClassDetail in lMemSnapshot.ClassDetails) {
                    if(lClassDetail.Instances == null) continue;
                    foreach(ObjectDetails lInstance in lClassDetail.Instances) {
                        aWriter.WriteLine("{1}{0}{2}{0}{3}{0}0x{4:X8}", SEPARATOR, lClassDetail.Type, lInstance.Type, lInstance.Name, lInstance.InstanceId);
                    }
                }
            }
        }
    }

    public sealed class RDataSnapshotCsvRenderer : ObjectRendererSkeleton {
        private readonly char SEPARATOR = ';';

        /// <summary>
        /// Check if this renderer supports rendering objects of the specified
        /// type
        /// </summary>
        /// <param name="aObj">The object to test that this renderer supports.</param>
        /// <returns><c>true</c> if this renderer supports the specified type.</returns>
        protected override bool ValidateRenderedType(object aObj) {
            return aObj is RDataSnapshot;
        }

        protected override void DoRenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter) {
            RDataSnapshot lRdtSnapshot = (RDataSnapshot)aObj;
            aWriter.WriteLine("RDATA SNAPSHOT ({0:G})", lRdtSnapshot.Flags);
            // The reference total is always written and sums counts over every RData entry,
            // whatever the flags.
            aWriter.WriteLine("Total References on RDatas{0}{1:N0}", SEPARATOR, lRdtSnapshot.RefCountTotal);
            if(lRdtSnapshot.Flags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage)) {
                if(lRdtSnapshot.Flags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage)) {
                    // A null total is written as 0.
                    aWriter.WriteLine("Total RData Memory{0}{1:N0}", SEPARATOR, lRdtSnapshot.TotalRDataMemory ?? 0);
                }
                aWriter.WriteLine();
            }
            // Per-RData rows exist only when ShowInstances was set during the scan; without it the
            // list is empty.
            if (lRdtSnapshot.Flags.HasAllFlags(SnapshotFlags.ShowInstances)) {
                if(lRdtSnapshot.Flags.HasAllFlags(SnapshotFlags.ShowInstancesMemory)) {
                    aWriter.WriteLine("TYPE{0}NAME{0}PATH{0}COUNT{0}MEMORY{0}LOADED", SEPARATOR);
                    foreach(RDataDetails lDetail in lRdtSnapshot.RDataDetails) {
                        // A null Memory, which means neither memory flag was set, is written as 0
                        // rather than left empty.
                        aWriter.WriteLine("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}", SEPARATOR, lDetail.Type, lDetail.Name, lDetail.Path, lDetail.Count, lDetail.Memory ?? 0, lDetail.Loaded);
                    }
                } else {
                    aWriter.WriteLine("TYPE{0}NAME{0}PATH{0}COUNT{0}LOADED", SEPARATOR);
                    foreach(RDataDetails lDetail in lRdtSnapshot.RDataDetails) {
                        aWriter.WriteLine("{1}{0}{2}{0}{3}{0}{4}{0}{5}", SEPARATOR, lDetail.Type, lDetail.Name, lDetail.Path, lDetail.Count, lDetail.Loaded);
                    }
                }
            }
        }
    }
}
