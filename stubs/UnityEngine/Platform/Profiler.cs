// Stand-in for UnityEngine.Profiling.Profiler: memory numbers from the .NET garbage collector.
using System;

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		// Bytes in use on the managed heap.
		public static uint GetMonoUsedSize() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
		// Bytes the managed heap holds (used or not).
		public static uint GetMonoHeapSize() { return (uint)Math.Min(uint.MaxValue, Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false))); }

		// Memory of one object: its data (a text asset's bytes, a texture's pixels) or the object itself.
		public static int GetRuntimeMemorySize(Object o)
		{
			if (o == null) return 0;
			TextAsset text = o as TextAsset;
			if (text != null) return text.bytes.Length;
			Texture texture = o as Texture;
			if (texture != null) return texture.width * texture.height * 4;
			return IntPtr.Size * 4;
		}
	}
}
