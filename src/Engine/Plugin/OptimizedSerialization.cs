/*
 * Writes save data to a BinaryWriter and reads it back from a BinaryReader, one value at a time,
 * with no type names in the stream. The public generic classes only pick the declared types:
 * values go to OptzValue, and dictionaries go to OptzDictionary, which calls OptzValue for each
 * key and value. A null is marked by a false flag for strings and classes, or by a -1 count for
 * byte arrays, collections and dictionaries. Each read must use the same types in the same order
 * as the write.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace OptimizedSerialization
{
	/// <summary>
	/// A class that writes itself to a binary stream, and reads itself back by the version it was written with.
	/// </summary>
	public interface IOptzSerializable
	{
		/// <summary>
		/// WriteClass writes this number before the class's own data, and ReadClass passes the
		/// stored number to ReadBinary so older layouts can still be read.
		/// </summary>
		int CurVersion { get; }
		/// <summary>
		/// ReadClass returns this method's result, not the instance it created to call it on.
		/// </summary>
		IOptzSerializable ReadBinary(BinaryReader aInput, int aVersion);
		void WriteBinary(BinaryWriter aOutput);
	}

	/// <summary>
	/// Reads and writes the plain values of a save file (numbers, booleans, strings, byte arrays).
	/// </summary>
	internal static class OptzValue
	{
		public static void Write(BinaryWriter aOutput, object aValue, Type aType)
		{
			// The branch is chosen by the declared type, not the runtime type, so a short or an
			// enum matches no branch and reaches the exception.
			if (aType == typeof(int)) aOutput.Write((int)aValue);
			else if (aType == typeof(byte)) aOutput.Write((byte)aValue);
			else if (aType == typeof(bool)) aOutput.Write((bool)aValue);
			else if (aType == typeof(long)) aOutput.Write((long)aValue);
			else if (aType == typeof(float)) aOutput.Write((float)aValue);
			else if (aType == typeof(double)) aOutput.Write((double)aValue);
			else if (aType == typeof(string))
			{
				// The presence flag comes first, so null and "" stay distinct. Null writes only a
				// false byte, while "ab" writes true, a length byte of 2 and two UTF-8 bytes.
				aOutput.Write(aValue != null);
				if (aValue != null) aOutput.Write((string)aValue);
			}
			else if (aType == typeof(byte[]))
			{
				byte[] bytes = (byte[])aValue;
				// A length of -1 stands for null and 0 for an empty array. No presence flag is
				// written here.
				aOutput.Write(bytes == null ? -1 : bytes.Length);
				if (bytes != null) aOutput.Write(bytes);
			}
			else if (typeof(IOptzSerializable).IsAssignableFrom(aType)) WriteClass(aOutput, (IOptzSerializable)aValue);
			else throw new NotSupportedException("OptzSerializer cannot write " + aType);
		}

		public static object Read(BinaryReader aInput, Type aType)
		{
			// Each branch must mirror the matching branch of Write, or every later value is read
			// from the wrong offset.
			if (aType == typeof(int)) return aInput.ReadInt32();
			if (aType == typeof(byte)) return aInput.ReadByte();
			if (aType == typeof(bool)) return aInput.ReadBoolean();
			if (aType == typeof(long)) return aInput.ReadInt64();
			if (aType == typeof(float)) return aInput.ReadSingle();
			if (aType == typeof(double)) return aInput.ReadDouble();
			if (aType == typeof(string)) return aInput.ReadBoolean() ? aInput.ReadString() : null;
			if (aType == typeof(byte[]))
			{
				int length = aInput.ReadInt32();
				return length < 0 ? null : aInput.ReadBytes(length);
			}
			if (typeof(IOptzSerializable).IsAssignableFrom(aType)) return ReadClass(aInput, aType);
			throw new NotSupportedException("OptzSerializer cannot read " + aType);
		}

		public static void WriteClass(BinaryWriter aOutput, IOptzSerializable aValue)
		{
			// Only the false flag is written for null, with no version and no data.
			aOutput.Write(aValue != null);
			if (aValue == null) return;
			aOutput.Write(aValue.CurVersion);
			aValue.WriteBinary(aOutput);
		}

		public static object ReadClass(BinaryReader aInput, Type aType)
		{
			if (!aInput.ReadBoolean()) return null;
			int version = aInput.ReadInt32();
			// The true argument allows a non-public parameterless constructor. The declared type
			// is built, so a derived instance that was written comes back as aType.
			IOptzSerializable instance = (IOptzSerializable)Activator.CreateInstance(aType, true);
			return instance.ReadBinary(aInput, version);
		}
	}

	/// <summary>A plain value.</summary>
	public static class OptzSerializer<T>
	{
		public static void Write(BinaryWriter aOutput, T aValue) { OptzValue.Write(aOutput, aValue, typeof(T)); }
		public static void Read(BinaryReader aInput, out T aValue) { aValue = (T)OptzValue.Read(aInput, typeof(T)); }
	}

	/// <summary>A collection of plain values (list, hash set).</summary>
	public static class OptzSerializer<TCollection, TItem> where TCollection : ICollection<TItem>, new()
	{
		public static void Write(BinaryWriter aOutput, TCollection aValue)
		{
			// The count comes first and is -1 for null. An empty collection writes just 0.
			aOutput.Write(aValue == null ? -1 : aValue.Count);
			if (aValue == null) return;
			foreach (TItem item in aValue) OptzValue.Write(aOutput, item, typeof(TItem));
		}

		public static void Read(BinaryReader aInput, out TCollection aValue)
		{
			int count = aInput.ReadInt32();
			// A negative count gives default, which is null for reference collections, and the
			// loop then runs zero times.
			aValue = count < 0 ? default(TCollection) : new TCollection();
			for (int i = 0; i < count; i++) aValue.Add((TItem)OptzValue.Read(aInput, typeof(TItem)));
		}
	}

	/// <summary>A dictionary of plain keys and values.</summary>
	public static class OptzSerializer<TDictionary, TKey, TValue> where TDictionary : IDictionary<TKey, TValue>, new()
	{
		public static void Write(BinaryWriter aOutput, TDictionary aValue) { OptzDictionary<TDictionary, TKey, TValue>.Write(aOutput, aValue); }
		public static void Read(BinaryReader aInput, out TDictionary aValue) { aValue = OptzDictionary<TDictionary, TKey, TValue>.Read(aInput); }
	}

	/// <summary>A class that serializes itself.</summary>
	public static class OptzSerializerClass<T> where T : IOptzSerializable
	{
		public static void Write(BinaryWriter aOutput, T aValue) { OptzValue.WriteClass(aOutput, aValue); }
		public static void Read(BinaryReader aInput, out T aValue) { aValue = (T)OptzValue.ReadClass(aInput, typeof(T)); }
	}

	/// <summary>A list of classes that serialize themselves.</summary>
	public static class OptzSerializerClass<TCollection, TItem> where TCollection : ICollection<TItem>, new() where TItem : IOptzSerializable
	{
		/// <summary>
		/// TItem is IOptzSerializable, so each item goes through the class branch of OptzValue,
		/// with its own flag and version.
		/// </summary>
		public static void Write(BinaryWriter aOutput, TCollection aValue) { OptzSerializer<TCollection, TItem>.Write(aOutput, aValue); }
		public static void Read(BinaryReader aInput, out TCollection aValue) { OptzSerializer<TCollection, TItem>.Read(aInput, out aValue); }
	}

	/// <summary>A dictionary whose values serialize themselves.</summary>
	public static class OptzSerializerClassValue<TDictionary, TKey, TValue> where TDictionary : IDictionary<TKey, TValue>, new() where TValue : IOptzSerializable
	{
		public static void Write(BinaryWriter aOutput, TDictionary aValue) { OptzDictionary<TDictionary, TKey, TValue>.Write(aOutput, aValue); }
		public static void Read(BinaryReader aInput, out TDictionary aValue) { aValue = OptzDictionary<TDictionary, TKey, TValue>.Read(aInput); }
	}

	/// <summary>A dictionary whose keys serialize themselves.</summary>
	public static class OptzSerializerClassKey<TDictionary, TKey, TValue> where TDictionary : IDictionary<TKey, TValue>, new() where TKey : IOptzSerializable
	{
		public static void Write(BinaryWriter aOutput, TDictionary aValue) { OptzDictionary<TDictionary, TKey, TValue>.Write(aOutput, aValue); }
		public static void Read(BinaryReader aInput, out TDictionary aValue) { aValue = OptzDictionary<TDictionary, TKey, TValue>.Read(aInput); }
	}

	/// <summary>
	/// Shared by all three dictionary front classes, whose constraints only state which side
	/// serializes itself. The byte layout is the same for each: the count, then the key and the
	/// value of each pair.
	/// </summary>
	internal static class OptzDictionary<TDictionary, TKey, TValue> where TDictionary : IDictionary<TKey, TValue>, new()
	{
		public static void Write(BinaryWriter aOutput, TDictionary aValue)
		{
			aOutput.Write(aValue == null ? -1 : aValue.Count);
			if (aValue == null) return;
			foreach (KeyValuePair<TKey, TValue> pair in aValue)
			{
				OptzValue.Write(aOutput, pair.Key, typeof(TKey));
				OptzValue.Write(aOutput, pair.Value, typeof(TValue));
			}
		}

		public static TDictionary Read(BinaryReader aInput)
		{
			int count = aInput.ReadInt32();
			// A count of -1 was written for a null dictionary.
			if (count < 0) return default(TDictionary);
			TDictionary result = new TDictionary();
			for (int i = 0; i < count; i++)
			{
				TKey key = (TKey)OptzValue.Read(aInput, typeof(TKey));
				// The indexer is used rather than Add, so a repeated key keeps its last value
				// instead of throwing.
				result[key] = (TValue)OptzValue.Read(aInput, typeof(TValue));
			}
			return result;
		}
	}
}
