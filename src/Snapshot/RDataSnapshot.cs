/*
 * Takes a lazily computed summary of RDataDictionary's tracked RData entries. The first read of
 * RefCountTotal, TotalRDataMemory or RDataDetails runs Initialize. Initialize walks the dictionary
 * once, sums reference counts and, depending on SnapshotFlags, records one RDataDetails per entry
 * and the runtime memory of each loaded instance. RDataDetails carries the per-entry fields and
 * formats them for text output.
 */
using ObreVik;
using log4net.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine.Profiling;

namespace BelmeZa {
    public sealed class RDataSnapshot {
        /// <summary>
        /// Marks that the scan has run, so later property reads return the stored values instead of
        /// walking the dictionary again.
        /// </summary>
        private bool mInitialized;

        private SnapshotFlags mFlags;

        private int mRefCountTotal;
        /// <summary>
        /// Nullable total; it stays at 0 after a scan without ShowTotalMemoryUsage.
        /// </summary>
        private int? mTotalRDataMemory;

        private IList<RDataDetails> mRwRDataDetailsList;
        private ReadOnlyCollection<RDataDetails> mRoRDataDetailsList;

        private RDataSnapshot() { }
        /// <summary>
        /// Only the flags are stored here; no data is collected until a property is first read.
        /// </summary>
        internal RDataSnapshot(SnapshotFlags aFlags) {
            mFlags = aFlags;
        }

        public bool Initialized {
            get { return mInitialized; }
        }

        public SnapshotFlags Flags {
            get { return mFlags; }
            internal set { mFlags = value; }
        }

        /// <summary>
        /// Reading this runs the scan, so the values describe the dictionary at the first read, not
        /// at construction.
        /// </summary>
        public int RefCountTotal {
            get {
                Initialize();
                return mRefCountTotal;
            }
            internal set { mRefCountTotal = value; }
        }

        public int? TotalRDataMemory {
            get {
                Initialize();
                return mTotalRDataMemory;
            }
            internal set { mTotalRDataMemory = value; }
        }

        public ReadOnlyCollection<RDataDetails> RDataDetails {
            get {
                Initialize();
                return mRoRDataDetailsList;
            }
        }

        /// <summary>
        /// The setter keeps the writable list and the read-only view paired, and gives a null view
        /// for a null list.
        /// </summary>
        internal IList<RDataDetails> _RDataDetails {
            get { return mRwRDataDetailsList; }
            set {
                mRwRDataDetailsList = value;
                mRoRDataDetailsList = value != null ? new ReadOnlyCollection<RDataDetails>(value) : null;
            }
        }

        public void Initialize() {
            if(mInitialized) return;
            try {
                // Each dictionary entry pairs an RData key with its reference count, loaded state
                // and loaded instance.
                ObreVik.ReadOnlyDictionary<RData, RDataDictionary.InstanceCount> lReadOnlyRDataInstances = RDataDictionary.ReadOnlyRDataInstances;
                // The capacity matches the entry count only when details are recorded. Otherwise
                // the list stays empty but non-null.
                _RDataDetails = new List<RDataDetails>(mFlags.HasAllFlags(SnapshotFlags.ShowInstances) ? lReadOnlyRDataInstances.Count : 0);
                mTotalRDataMemory = 0;
                foreach(KeyValuePair<RData, RDataDictionary.InstanceCount> lInstance in lReadOnlyRDataInstances) {
                    RData lRData = lInstance.Key;
                    RDataDictionary.InstanceCount lInstanceCount = lInstance.Value;
                    int lInstancesCount = lInstanceCount.Count;
                    // Memory is measured when either memory flag is set, and is 0 for an entry
                    // with no loaded instance. With only ShowInstances set the value is null, so
                    // the details carry no byte count.
                    int? lInstanceMemory = mFlags.HasOneFlag(SnapshotFlags.ShowTotalMemoryUsage | SnapshotFlags.ShowInstancesMemory) ? (int?)(lInstanceCount.Instance != null ? Profiler.GetRuntimeMemorySize(lInstanceCount.Instance) : 0) : null;
                    // Reference counts are summed for every entry regardless of flags. For
                    // example, entries with counts 2, 3 and 1 give 6.
                    mRefCountTotal += lInstancesCount;
                    if(mFlags.HasAllFlags(SnapshotFlags.ShowInstances)) {
                        _RDataDetails.Add(new RDataDetails {
                            GUID = lRData.GUID,
                            Name = lRData.name,
                            Path = lRData.path,
                            Type = lRData.type,
                            Count = lInstancesCount,
                            Loaded = lInstanceCount.Loaded,
                            Memory = lInstanceMemory
                        });
                    }
                    // When ShowTotalMemoryUsage is set, lInstanceMemory is non-null, because
                    // HasOneFlag above includes that flag. The int? sum therefore stays numeric.
                    if(mFlags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage)) {
                        mTotalRDataMemory += lInstanceMemory;
                    }
                }
                mInitialized = true;
            } catch (Exception ex) {
                mInitialized = false;
                LogLog.Error(mDeclaringType, "Exception in Initialize()", ex);
            }
            mInitialized = true;
        }

        public override string ToString() {
            // Reading through Initialize first means ToString shows the same data the properties
            // would return.
            Initialize();
            System.Text.StringBuilder lSb = new System.Text.StringBuilder();
            lSb.AppendFormat("RDATA SNAPSHOT ({0:G})", mFlags).AppendLine();
            lSb.AppendFormat("  Total References on RDatas: {0:N0}", mRefCountTotal).AppendLine();
            if(mFlags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage)) {
                lSb.AppendFormat("  Total RData Memory: {0:N0} bytes", mTotalRDataMemory ?? 0).AppendLine();
            }
            lSb.AppendLine();
            foreach(RDataDetails lDetail in mRwRDataDetailsList) {
                lSb.AppendLine(lDetail.ToString());
            }
            return lSb.ToString();
        }

        private static readonly Type mDeclaringType = typeof(RDataSnapshot);
    }

    /// <summary>
    /// Describes one RData entry. Memory is inherited from Details and is null when it was not
    /// measured.
    /// </summary>
    public class RDataDetails : Details { 
        private string mGUID;
        private string mName;
        private string mPath;
        private int mCount;
        private bool mLoaded;

        public RDataDetails() { }

        public override string ToString() {
            // Entries that are not yet loaded get a "(loading...)" suffix. The byte count appears
            // only when Memory has a value.
            return Memory.HasValue
                ? string.Format("    {0}: {1} [{2}], r:{3:N0}, {4:N0} bytes {5}", Type, mName, mPath, mCount, Memory ?? 0, mLoaded ? string.Empty : "(loading...)")
                : string.Format("    {0}: {1} [{2}], r:{3:N0}, {4}",             Type, mName, mPath, mCount, mLoaded ? string.Empty : "(loading...)");
        }

        public string GUID {
            get { return mGUID; }
            internal set { mGUID = value; }
        }

        public string Name {
            get { return mName; }
            internal set { mName = value; }
        }

        public string Path {
            get { return mPath; }
            internal set { mPath = value; }
        }

        public int Count {
            get { return mCount; }
            internal set { mCount = value; }
        }

        public bool Loaded {
            get { return mLoaded; }
            internal set { mLoaded = value; }
        }
    }
}
