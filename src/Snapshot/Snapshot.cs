/*
 * Builds lazily computed memory reports over Unity objects and can subtract one report from
 * another. A MemorySnapshot holds a list of types and SnapshotFlags. The first read of its sizes
 * or ClassDetails runs Initialize, which finds every loaded object of each type and fills
 * ClassDetails, optionally with ObjectDetails per instance and runtime memory sizes. The
 * subtraction operators sort both sides by type full name, and instances also by name and id, then
 * walk them together to keep what only the left side has. SnapshotFlagsExt supplies the flag tests
 * used by the snapshots and the renderers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using ObreVik;
using ObreVik.Text;
using UnityEngine;
using UnityEngine.Profiling;

using log4net.Util;
using LOGGER = log4net.Util.LogLog;

namespace BelmeZa
{
    public static class SnapshotFlagsExt {
        /// <summary>
        /// True only when every bit of aQuery is set; a None query is always true, because the
        /// masked value equals it.
        /// </summary>
        public static bool HasAllFlags(this SnapshotFlags aFlags, SnapshotFlags aQuery) {
            return (aFlags & aQuery) == aQuery;
        }

        /// <summary>
        /// True when at least one bit of aQuery is set; a None query is always false.
        /// </summary>
        public static bool HasOneFlag(this SnapshotFlags aFlags, SnapshotFlags aQuery) {
            return (aFlags & aQuery) > 0;
        }
    }

    public sealed class MemorySnapshot {
        /// <summary>
        /// Set only after a scan completes. If the scan throws, this stays false and the next
        /// property read retries the scan.
        /// </summary>
        private bool mInitialized;

        private List<Type> mTypes;

        private SnapshotFlags mFlags;

        private List<ClassDetails> mRwClassDetailsList;
        private ReadOnlyCollection<ClassDetails> mRoClassDetailsList;

        private int? mMonoUsedSize;
        private int? mMonoHeapSize;

        /// <summary>
        /// Used by the subtraction operator to build an empty result with flags None.
        /// </summary>
        private MemorySnapshot() {
            mTypes = new List<Type>();
            mFlags = SnapshotFlags.None;
        }

        internal MemorySnapshot(List<Type> aTypes, SnapshotFlags aFlags) {
            mTypes = aTypes;
            mFlags = aFlags;
        }

        public bool Initialized {
            get { return mInitialized; }
        }

        /// <summary>
        /// Replacing Types after the first scan does not refresh the results, because Initialize
        /// returns early once the scan has run.
        /// </summary>
        public List<Type> Types {
            get { return mTypes; }
            set { mTypes = value; }
        }

        public SnapshotFlags Flags {
            get { return mFlags; }
            internal set { mFlags = value; }
        }

        /// <summary>
        /// Reading this triggers the scan, so the sizes describe memory at the first read rather
        /// than at construction.
        /// </summary>
        public int? MonoUsedSize {
            get {
                Initialize();
                return mMonoUsedSize;
            }
            internal set { mMonoUsedSize = value; }
        }

        public int? MonoHeapSize {
            get {
                Initialize();
                return mMonoHeapSize;
            }
            internal set { mMonoHeapSize = value; }
        }

        public ReadOnlyCollection<ClassDetails> ClassDetails {
            get {
                Initialize();
                return mRoClassDetailsList;
            }
        }

        internal List<ClassDetails> _ClassDetails {
            get { return mRwClassDetailsList; }
            set {
                mRwClassDetailsList = value;
                mRoClassDetailsList = value != null ? new ReadOnlyCollection<ClassDetails>(value) : null;
            }
        }

        public void Initialize() {
            if(mInitialized) return;
            try {
                List<ClassDetails> lClassDetails = new List<ClassDetails>(mTypes.Count);
                foreach(Type lType in mTypes) {
                    // Resources.FindObjectsOfTypeAll also returns inactive objects and loaded
                    // assets, not only scene objects.
                    UnityEngine.Object[] lInstances = Resources.FindObjectsOfTypeAll(lType);
                    ClassDetails lClassDetail = new ClassDetails {
                        Type = lType,
                        Count = lInstances.Length
                    };
                    // Without ShowInstances, both Memory and _Instances stay null, so ToString
                    // prints only the instance count.
                    if(mFlags.HasAllFlags(SnapshotFlags.ShowInstances)) {
                        lClassDetail._Instances = new List<ObjectDetails>(lInstances.Length);
                        if(mFlags.HasAllFlags(SnapshotFlags.ShowInstancesMemory)) {
                            // The sum starts at 0 so that the int? additions below stay non-null;
                            // instances of 1,024 and 512 bytes give 1,536.
                            lClassDetail.Memory = 0;
                            foreach(UnityEngine.Object lInstance in lInstances) {
                                ObjectDetails lInstanceDetails = new ObjectDetails {
                                    Type = lInstance.GetType(),
                                    Name = lInstance.name,
                                    InstanceId = lInstance.GetInstanceID(),
                                    Memory = Profiler.GetRuntimeMemorySize(lInstance)
                                };
                                lClassDetail.Memory += lInstanceDetails.Memory;
                                lClassDetail._Instances.Add(lInstanceDetails);
                            }
                        } else {
                            foreach(UnityEngine.Object lInstance in lInstances) {
                                ObjectDetails lInstanceDetails = new ObjectDetails {
                                    Type = lInstance.GetType(),
                                    Name = lInstance.name,
                                    InstanceId = lInstance.GetInstanceID()
                                };
                                lClassDetail._Instances.Add(lInstanceDetails);
                            }
                        }
                    } else {
                        lClassDetail.Memory = null;
                        lClassDetail._Instances = null;
                    }
                    lClassDetails.Add(lClassDetail);
                }
                _ClassDetails = lClassDetails;
                if(mFlags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage)) {
                    // Convert.ToInt32 throws OverflowException for sizes above int.MaxValue. The
                    // catch below then logs the error and leaves the snapshot unscanned.
                    mMonoUsedSize = Convert.ToInt32(Profiler.GetMonoUsedSize());
                    mMonoHeapSize = Convert.ToInt32(Profiler.GetMonoHeapSize());
                }
                mInitialized = true;
            } catch (Exception ex) {
                mInitialized = false;
                LOGGER.Error(mDeclaringType, "Exception in Initialize()", ex);
            }
        }

        public override string ToString() {
            Initialize();
            StringBuilder lSb = new StringBuilder();
            lSb.AppendFormat("MEMORY SNAPSHOT ({0:G})", mFlags).AppendLine();
            if(mFlags.HasAllFlags(SnapshotFlags.ShowTotalMemoryUsage)) {
                lSb.AppendFormat("  Mono Used Size: {0:N0} bytes", mMonoUsedSize).AppendLine();
                lSb.AppendFormat("  Mono Heap Size: {0:N0} bytes", mMonoHeapSize).AppendLine();
                lSb.AppendLine();
            }
            foreach(ClassDetails lClassDetail in _ClassDetails) {
                lSb.Append(lClassDetail.ToString());
            }
            return lSb.ToString();
        }

        /// <summary>
        /// Produces what the left snapshot has beyond the right, for snapshots taken with equal
        /// flags over the same types. Any other input yields an empty, already-initialized snapshot
        /// with flags None.
        /// </summary>
        public static MemorySnapshot operator - (MemorySnapshot aLhs, MemorySnapshot aRhs) {
            MemorySnapshot lDiff;
            // The right side must already be scanned. The left side is scanned on demand by the
            // getters read below.
            if(aRhs.Initialized && aLhs.Flags == aRhs.Flags && SameTypes(aLhs.Types, aRhs.Types)) {
                // mInitialized is set in the initializer so that reading the result never starts a
                // live scan that would overwrite the diff. The sizes subtract as int?: 120,000
                // minus 100,000 gives 20,000, and the result is null if either side lacks a size.
                lDiff = new MemorySnapshot(new List<Type>(aLhs.Types), aLhs.Flags) {
                    mInitialized = true,
                    Flags = aLhs.Flags | SnapshotFlags.Diff,
                    MonoHeapSize = aLhs.MonoHeapSize - aRhs.MonoHeapSize,
                    MonoUsedSize = aLhs.MonoUsedSize - aRhs.MonoUsedSize
                };
                // Sorting reorders both inputs' lists in place. The merge below needs both lists
                // in ascending type full-name order.
                aLhs._ClassDetails.Sort();
                aRhs._ClassDetails.Sort();
                lDiff._ClassDetails = new List<ClassDetails>(aLhs.Types.Count);
                List<ClassDetails>.Enumerator lRhsCursor = aRhs._ClassDetails.GetEnumerator();
                bool lRhsIsCursorValid = lRhsCursor.MoveNext();
                ClassDetails lRhsDetail = lRhsCursor.Current;
                foreach(ClassDetails lLhsDetail in aLhs._ClassDetails) {
                    // The right cursor moves past types that sort before the current left type.
                    // For example, with left [A, C] and right [A, B, C], A matches at once, and
                    // for C the cursor skips B.
                    while(lRhsIsCursorValid && lLhsDetail.CompareTo(lRhsDetail) > 0) {
                        lRhsIsCursorValid = lRhsCursor.MoveNext();
                        lRhsDetail = lRhsCursor.Current;
                    }
                    ClassDetails lCdDiff;
                    if(lRhsIsCursorValid && lLhsDetail.CompareTo(lRhsDetail) == 0) {
                        lCdDiff = lLhsDetail - lRhsDetail;
                    } else {
                        // A left type with no match on the right is copied whole, instances
                        // included.
                        lCdDiff = new ClassDetails(lLhsDetail);
                    }
                    // Types whose difference counts no instances, or a negative number of them,
                    // are left out of the diff.
                    if(lCdDiff.Count > 0) {
                        lDiff._ClassDetails.Add(lCdDiff);
                    }
                }
                lDiff._ClassDetails.TrimExcess();
            } else {
                lDiff = new MemorySnapshot();
                lDiff._ClassDetails = new List<ClassDetails>();
                lDiff.mInitialized = true;
            }
            return lDiff;
        }

        /// <summary>
        /// The two type collections match when they hold the same types regardless of order. [A, B]
        /// and [B, A] match; [A, A] and [A, B] do not.
        /// </summary>
        private static bool SameTypes(ICollection<Type> aLhsTypes, ICollection<Type> aRhsTypes) {
            if(aLhsTypes.Count != aRhsTypes.Count) {
                return false;
            }
            bool lSameTypes = true;
            Type[] lLhsTypesData = new Type[aLhsTypes.Count];
            Type[] lRhsTypesData = new Type[aRhsTypes.Count];
            int lIdx = -1;
            foreach(Type lType in aLhsTypes) {
                lLhsTypesData[++lIdx] = lType;
            }
            lIdx = -1;
            foreach(Type lType in aRhsTypes) {
                lRhsTypesData[++lIdx] = lType;
            }
            Comparison<Type> lComparer = (Type a, Type b) => { return a.FullName.CompareInvariant(b.FullName); };
            Array.Sort(lLhsTypesData, lComparer);
            Array.Sort(lRhsTypesData, lComparer);
            // Both arrays have the same length here, and after sorting by full name each position
            // is compared by Type identity.
            for(int i = 0; ((i < lLhsTypesData.Length) && (i < lRhsTypesData.Length)); i++) {
                if(lLhsTypesData[i] != lRhsTypesData[i]) {
                    lSameTypes = false;
                    break;
                }
            }
            return lSameTypes;
        }

        private static readonly Type mDeclaringType = typeof(MemorySnapshot);
    }

    /// <summary>
    /// Base for the detail records. A null Memory means memory was not measured for that record.
    /// </summary>
    public class Details {
        private Type mType;
        private int? mMemory;

        public Details() { }

        public Type Type {
            get { return mType; }
            internal set {  mType = value; }
        }

        public int? Memory {
            get { return mMemory; }
            internal set {  mMemory = value; }
        }
    }

    public class ClassDetails : Details, IComparable<ClassDetails> {
        private int mCount;

        private List<ObjectDetails> mRwInstances;
        private ReadOnlyCollection<ObjectDetails> mRoInstances;

        public ClassDetails() { }

        /// <summary>
        /// Deep copy: every ObjectDetails in the original's instance list is duplicated, so later
        /// sorting of the source list does not affect the copy.
        /// </summary>
        public ClassDetails(ClassDetails vOriginal) {
            this.Type = vOriginal.Type;
            this.Memory = vOriginal.Memory;
            this.mCount = vOriginal.Count;
            this._Instances = new List<ObjectDetails>(vOriginal._Instances.Count);
            foreach(ObjectDetails lInstanceOriginal in vOriginal._Instances) {
                this._Instances.Add(new ObjectDetails(lInstanceOriginal));
            }
        }

        /// <summary>
        /// Classes with recorded instances print a summary line followed by one line per instance.
        /// Other classes print only their count.
        /// </summary>
        public override string ToString() {
            StringBuilder lSb = new StringBuilder();
            if(this._Instances == null) {
                lSb.AppendFormat("  {0}: {1:N0} instance(s)", this.Type, this.mCount).AppendLine();
            } else {
                lSb.AppendFormat("  {0}: {1:N0} instance(s), {2:N0} bytes", this.Type, this.mCount, this.Memory).AppendLine();
                foreach(ObjectDetails lInstance in this._Instances) {
                    lSb.AppendLine(lInstance.ToString());
                }
            }
            return lSb.ToString();
        }

        public int Count {
            get { return mCount; }
            internal set { mCount = value; }
        }

        public ReadOnlyCollection<ObjectDetails> Instances {
            get { return mRoInstances; }
        }

        internal List<ObjectDetails> _Instances {
            get { return mRwInstances; }
            set {
                mRwInstances = value;
                mRoInstances = value != null ? new ReadOnlyCollection<ObjectDetails>(value) : null;
            }
        }

        /// <summary>
        /// Orders by type full name only. The snapshot diff relies on this order both to sort and
        /// to match classes.
        /// </summary>
        public int CompareTo(ClassDetails aOther) {
            return Type.FullName.CompareInvariant(aOther.Type.FullName);
        }

        /// <summary>
        /// With instance lists on both sides, the result lists left-side instances whose type, name
        /// and id are absent on the right, and counts and sums only those. If the types differ, the
        /// result is an empty record with no Type.
        /// </summary>
        public static ClassDetails operator - (ClassDetails aLhs, ClassDetails aRhs) {
            ClassDetails lDiff = new ClassDetails();
            if(aLhs.Type == aRhs.Type) {
                lDiff.Type = aLhs.Type;
                // For example, left instances {a, b, c} and right {a, c} leave b, with Count 1 and
                // b's memory.
                if(aLhs._Instances != null && aRhs._Instances != null) {
                    lDiff.Memory = 0;
                    lDiff._Instances = new List<ObjectDetails>(aLhs.Count);
                    aLhs._Instances.Sort();
                    aRhs._Instances.Sort();
                    List<ObjectDetails>.Enumerator lRhsCursor = aRhs._Instances.GetEnumerator();
                    bool lRhsIsCursorValid = lRhsCursor.MoveNext();
                    ObjectDetails lRhsDetail = lRhsCursor.Current;
                    foreach(ObjectDetails lLhsDetail in aLhs._Instances) {
                        while(lRhsIsCursorValid && lLhsDetail.CompareTo(lRhsDetail) > 0) {
                            lRhsIsCursorValid = lRhsCursor.MoveNext();
                            lRhsDetail = lRhsCursor.Current;
                        }
                        if(!lRhsIsCursorValid || lLhsDetail.CompareTo(lRhsDetail) != 0) {
                            lDiff._Instances.Add(new ObjectDetails(lLhsDetail));
                            lDiff.Count++;
                            lDiff.Memory += lLhsDetail.Memory;
                        }
                    }
                    lDiff._Instances.TrimExcess();
                } else {
                    // Without instance lists, only the counts subtract. Left 5 and right 3 give 2,
                    // and left 3 and right 5 give -2. Memory stays null.
                    lDiff.Count = aLhs.Count - aRhs.Count;
                }
            }
            return lDiff;
        }
    }

    public class ObjectDetails : Details, IComparable<ObjectDetails> {
        private string mName;
        private int mInstanceId;

        public ObjectDetails() { }

        public ObjectDetails(ObjectDetails aOriginal) {
            this.Type = aOriginal.Type;
            this.Memory = aOriginal.Memory;
            this.Name = aOriginal.Name;
            this.InstanceId = aOriginal.InstanceId;
        }

        public override string ToString() {
            if(this.Memory.HasValue) {
                // The id prints as eight hex digits of its 32-bit value, for example 255 as
                // 0x000000FF.
                return string.Format("    {0}: {1}, 0x{2:X8}, {3:N0} bytes", this.Type, this.mName, this.mInstanceId, this.Memory);
            }
            return string.Format("    {0}: {1}, 0x{2:X8}", this.Type, this.mName, this.mInstanceId);
        }

        public string Name {
            get { return mName; }
            internal set { mName = value; }
        }

        public int InstanceId {
            get { return mInstanceId; }
            internal set { mInstanceId = value; }
        }
        
        /// <summary>
        /// Orders by type full name, then by name, then by instance id. Two records compare equal
        /// only when all three match, which is how the diff recognises the same object.
        /// </summary>
        public int CompareTo(ObjectDetails other) {
            int lCompare = Type.FullName.CompareInvariant(other.Type.FullName);
            if(lCompare == 0) {
                lCompare = Name.CompareInvariant(other.Name);
                if(lCompare == 0) {
                    lCompare = (InstanceId < other.InstanceId) ? -1 : (InstanceId > other.InstanceId ? 1: 0);
                }
            }
            return lCompare;
        }
    }
}
