/*
 * Builds memory and data snapshots for callers. With the default Eager mode each snapshot is
 * initialized before it is returned; otherwise the caller must call Initialize itself.
 */
using System;
using System.Collections.Generic;

namespace BelmeZa
{
	public static class MemoryMonitor
	{
		public static MemorySnapshot GetMemorySnapshot(List<System.Type> aTypes, SnapshotFlags aFlags, InitType aInitType = InitType.Eager)
		{
			var memorySnapshot = new MemorySnapshot(aTypes, aFlags);
			
			if (aInitType == InitType.Eager)
			{
				memorySnapshot.Initialize();
			}

			return memorySnapshot;
		}

		
		public static RDataSnapshot GetRDataSnapshot(SnapshotFlags aFlags, InitType aInitType = InitType.Eager)
		{
			var dataSnapshot = new RDataSnapshot(aFlags);

			// Same eager-or-deferred rule as GetMemorySnapshot, but this snapshot takes only
			// flags, with no type list.
			if (aInitType == InitType.Eager)
			{
				dataSnapshot.Initialize();
			}

			return dataSnapshot;
		}

		private static readonly Type mDeclaringType = typeof(MemoryMonitor);

	}
}
