/*
 * Converts object graphs to and from AMF3 bytes. serialize drives a Writer over a MemoryStream and
 * deserialize drives a Reader over the array. Each of these keeps its own string, object and
 * traits tables, so references resolve only within one call. TypeOfAlias builds a static
 * alias-to-type map on first use by scanning loaded assemblies for RemoteClassAttribute. Reading
 * uses that map to build typed objects, and Convert fits each read value to its field's type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using AllalorAMFSerializer.attribute;

namespace AllalorAMFSerializer
{
	/// <summary>
	/// Reads and writes object graphs in AMF3: null, booleans, integers, doubles, strings, dates, arrays,
	/// byte arrays and objects (typed by their RemoteClass alias, with their public fields).
	/// </summary>
	public static class AMF3
	{
		private const byte UNDEFINED = 0x00, NULL = 0x01, FALSE = 0x02, TRUE = 0x03, INTEGER = 0x04, DOUBLE = 0x05,
			STRING = 0x06, DATE = 0x08, ARRAY = 0x09, OBJECT = 0x0A, BYTE_ARRAY = 0x0C;
		/// <summary>
		/// The 29-bit signed range of an AMF3 integer; the writer sends integers outside it as
		/// doubles, so 1 &lt;&lt; 28 (268435456) goes out as DOUBLE.
		/// </summary>
		private const int INT_MIN = -(1 << 28), INT_MAX = (1 << 28) - 1;
		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		/// <summary>
		/// Filled once by TypeOfAlias and then reused, so assemblies loaded after the first lookup
		/// are not scanned.
		/// </summary>
		private static Dictionary<string, Type> sAliases;

		/// <summary>
		/// Describes an object's class: its alias, whether dynamic members follow, and its sealed
		/// member names in the order their values are read. The reader keeps each one so later
		/// objects can refer to it by index.
		/// </summary>
		private class Traits
		{
			public string ClassName;
			public bool IsDynamic;
			public List<string> Members = new List<string>();
		}

		public static byte[] serialize(object aValue)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new Writer(stream).WriteValue(aValue);
				return stream.ToArray();
			}
		}

		public static object deserialize(byte[] aData)
		{
			return new Reader(aData).ReadValue();
		}

		private static Type TypeOfAlias(string aAlias)
		{
			if (sAliases == null)
			{
				sAliases = new Dictionary<string, Type>();
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					// If some types fail to load, the ones that did load are still scanned.
					try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					foreach (Type type in types)
					{
						RemoteClassAttribute remote = (RemoteClassAttribute)Attribute.GetCustomAttribute(type, typeof(RemoteClassAttribute), false);
						// When two types carry the same alias, the one scanned last wins.
						if (remote != null && remote.alias != null) sAliases[remote.alias] = type;
					}
				}
			}
			Type found;
			// A null or unknown alias gives null, which makes ReadObject build a dictionary
			// instead.
			return aAlias != null && sAliases.TryGetValue(aAlias, out found) ? found : null;
		}

		private static string AliasOf(Type aType)
		{
			RemoteClassAttribute remote = (RemoteClassAttribute)Attribute.GetCustomAttribute(aType, typeof(RemoteClassAttribute), false);
			// Types without an alias are written with an empty class name.
			return remote != null && remote.alias != null ? remote.alias : "";
		}

		// Turns a read value into the type of the field it goes to.
		private static object Convert(object aValue, Type aType)
		{
			// Enums are handled before the IConvertible case: a read integer 2 going to an enum
			// field becomes that enum's value 2. A nullable type such as int? is converted as its
			// underlying int.
			if (aValue == null || aType.IsInstanceOfType(aValue)) return aValue;
			if (aType.IsEnum) return Enum.ToObject(aType, System.Convert.ToInt64(aValue));
			Type nullable = Nullable.GetUnderlyingType(aType);
			if (nullable != null) return Convert(aValue, nullable);
			// Arrays are rebuilt element by element. Other lists are created through their
			// parameterless constructor, and their items are converted to the first generic
			// argument, or kept as they are for non-generic lists.
			if (aValue is IList && typeof(IList).IsAssignableFrom(aType))
			{
				IList source = (IList)aValue;
				if (aType.IsArray)
				{
					Array array = Array.CreateInstance(aType.GetElementType(), source.Count);
					for (int i = 0; i < source.Count; i++) array.SetValue(Convert(source[i], aType.GetElementType()), i);
					return array;
				}
				IList list = (IList)Activator.CreateInstance(aType);
				Type item = aType.IsGenericType ? aType.GetGenericArguments()[0] : typeof(object);
				foreach (object o in source) list.Add(Convert(o, item));
				return list;
			}
			// A double 3.0 going to an int field becomes 3. Values that are neither convertible
			// nor matching are returned unchanged for SetValue to accept or reject.
			if (aValue is IConvertible) return System.Convert.ChangeType(aValue, aType, System.Globalization.CultureInfo.InvariantCulture);
			return aValue;
		}

		private class Writer
		{
			private readonly Stream mStream;
			private readonly Dictionary<string, int> mStrings = new Dictionary<string, int>();
			/// <summary>
			/// Keyed by reference: the same instance written twice becomes a reference, while equal
			/// but distinct instances are written in full.
			/// </summary>
			private readonly Dictionary<object, int> mObjects = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);

			public Writer(Stream aStream) { mStream = aStream; }

			/// <summary>
			/// Seven bits per byte with the high bit meaning "more", and eight bits in a fourth
			/// byte; 300 becomes 0x82 0x2C. The mask writes -1 as 0x1FFFFFFF, that is four 0xFF
			/// bytes, which ReadInteger turns back into -1.
			/// </summary>
			private void WriteU29(int aValue)
			{
				aValue &= 0x1FFFFFFF;
				if (aValue < 0x80) mStream.WriteByte((byte)aValue);
				else if (aValue < 0x4000) { mStream.WriteByte((byte)(aValue >> 7 | 0x80)); mStream.WriteByte((byte)(aValue & 0x7F)); }
				else if (aValue < 0x200000) { mStream.WriteByte((byte)(aValue >> 14 | 0x80)); mStream.WriteByte((byte)(aValue >> 7 | 0x80)); mStream.WriteByte((byte)(aValue & 0x7F)); }
				else { mStream.WriteByte((byte)(aValue >> 22 | 0x80)); mStream.WriteByte((byte)(aValue >> 15 | 0x80)); mStream.WriteByte((byte)(aValue >> 8 | 0x80)); mStream.WriteByte((byte)aValue); }
			}

			private void WriteDouble(double aValue)
			{
				byte[] bytes = BitConverter.GetBytes(aValue);
				// AMF3 doubles are big-endian.
				if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
				mStream.Write(bytes, 0, 8);
			}

			private void WriteString(string aValue)
			{
				// The empty string is always sent inline and never enters the table, which matches
				// ReadString returning "" without adding it.
				if (aValue.Length == 0) { WriteU29(1); return; }
				int index;
				// An even header is a reference: the string's table index shifted left by one.
				// Indexes follow first-write order, the same order the reader adds strings.
				if (mStrings.TryGetValue(aValue, out index)) { WriteU29(index << 1); return; }
				mStrings[aValue] = mStrings.Count;
				byte[] bytes = Encoding.UTF8.GetBytes(aValue);
				WriteU29(bytes.Length << 1 | 1);
				mStream.Write(bytes, 0, bytes.Length);
			}

			// A reference to an object already written, or false after noting this one.
			private bool WriteReference(object aValue)
			{
				int index;
				if (mObjects.TryGetValue(aValue, out index)) { WriteU29(index << 1); return true; }
				mObjects[aValue] = mObjects.Count;
				return false;
			}

			public void WriteValue(object aValue)
			{
				if (aValue == null) { mStream.WriteByte(NULL); return; }
				if (aValue is bool) { mStream.WriteByte((bool)aValue ? TRUE : FALSE); return; }
				// Enums go out as their integer value.
				if (aValue is Enum) aValue = System.Convert.ToInt64(aValue);
				if (aValue is int || aValue is short || aValue is byte || aValue is sbyte || aValue is ushort || aValue is uint || aValue is long || aValue is ulong)
				{
					long l = System.Convert.ToInt64(aValue);
					if (l >= INT_MIN && l <= INT_MAX) { mStream.WriteByte(INTEGER); WriteU29((int)l); }
					else { mStream.WriteByte(DOUBLE); WriteDouble(l); }
					return;
				}
				if (aValue is float || aValue is double || aValue is decimal) { mStream.WriteByte(DOUBLE); WriteDouble(System.Convert.ToDouble(aValue)); return; }
				if (aValue is string) { mStream.WriteByte(STRING); WriteString((string)aValue); return; }
				if (aValue is char) { mStream.WriteByte(STRING); WriteString(aValue.ToString()); return; }
				if (aValue is DateTime)
				{
					mStream.WriteByte(DATE);
					if (WriteReference(aValue)) return;
					WriteU29(1);
					WriteDouble((((DateTime)aValue).ToUniversalTime() - EPOCH).TotalMilliseconds);
					return;
				}
				if (aValue is byte[])
				{
					mStream.WriteByte(BYTE_ARRAY);
					if (WriteReference(aValue)) return;
					byte[] bytes = (byte[])aValue;
					WriteU29(bytes.Length << 1 | 1);
					mStream.Write(bytes, 0, bytes.Length);
					return;
				}
				// Dictionaries become associative arrays: a dense count of 0 (header 1), key and
				// value pairs, then an empty key. They are read back as Dictionary<string, object>
				// with string keys.
				if (aValue is IDictionary)
				{
					mStream.WriteByte(ARRAY);
					if (WriteReference(aValue)) return;
					WriteU29(1);
					foreach (DictionaryEntry entry in (IDictionary)aValue)
					{
						WriteString(System.Convert.ToString(entry.Key, System.Globalization.CultureInfo.InvariantCulture));
						WriteValue(entry.Value);
					}
					WriteString("");
					return;
				}
				// The empty key right after the count marks an array with no associative part, so
				// the reader returns a List<object>.
				if (aValue is IList)
				{
					mStream.WriteByte(ARRAY);
					if (WriteReference(aValue)) return;
					IList list = (IList)aValue;
					WriteU29(list.Count << 1 | 1);
					WriteString("");
					foreach (object item in list) WriteValue(item);
					return;
				}
				mStream.WriteByte(OBJECT);
				if (WriteReference(aValue)) return;
				FieldInfo[] fields = aValue.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
				// Traits inline, sealed members only.
				WriteU29(fields.Length << 4 | 0x03);
				WriteString(AliasOf(aValue.GetType()));
				foreach (FieldInfo field in fields) WriteString(field.Name);
				foreach (FieldInfo field in fields) WriteValue(field.GetValue(aValue));
			}
		}

		private class Reader
		{
			private readonly byte[] mData;
			private int mPosition;
			private readonly List<string> mStrings = new List<string>();
			private readonly List<object> mObjects = new List<object>();
			private readonly List<Traits> mTraits = new List<Traits>();

			public Reader(byte[] aData) { mData = aData; }

			private byte ReadByte()
			{
				// Only single-byte reads are bounds-checked here.
				if (mPosition >= mData.Length) throw new EndOfStreamException("AMF3 data ends too early");
				return mData[mPosition++];
			}

			/// <summary>
			/// Mirrors WriteU29: up to three seven-bit bytes, then a full eighth-bit byte.
			/// </summary>
			private int ReadU29()
			{
				int value = 0;
				for (int i = 0; i < 3; i++)
				{
					byte b = ReadByte();
					value = value << 7 | (b & 0x7F);
					if ((b & 0x80) == 0) return value;
				}
				return value << 8 | ReadByte();
			}

			private int ReadInteger()
			{
				int value = ReadU29();
				// Bit 28 is the sign: 0x1FFFFFFF gives 0x1FFFFFFF - 0x20000000 = -1.
				return (value & 0x10000000) != 0 ? value - 0x20000000 : value;
			}

			private double ReadDouble()
			{
				byte[] bytes = new byte[8];
				Array.Copy(mData, mPosition, bytes, 0, 8);
				mPosition += 8;
				if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
				return BitConverter.ToDouble(bytes, 0);
			}

			private string ReadString()
			{
				int header = ReadU29();
				if ((header & 1) == 0) return mStrings[header >> 1];
				int length = header >> 1;
				if (length == 0) return "";
				string value = Encoding.UTF8.GetString(mData, mPosition, length);
				mPosition += length;
				mStrings.Add(value);
				return value;
			}

			public object ReadValue()
			{
				byte marker = ReadByte();
				switch (marker)
				{
					case UNDEFINED:
					case NULL: return null;
					case FALSE: return false;
					case TRUE: return true;
					case INTEGER: return ReadInteger();
					case DOUBLE: return ReadDouble();
					case STRING: return ReadString();
					case DATE:
					{
						int header = ReadU29();
						if ((header & 1) == 0) return mObjects[header >> 1];
						// EPOCH is UTC, so read dates have DateTimeKind.Utc.
						DateTime date = EPOCH.AddMilliseconds(ReadDouble());
						mObjects.Add(date);
						return date;
					}
					case BYTE_ARRAY:
					{
						int header = ReadU29();
						if ((header & 1) == 0) return mObjects[header >> 1];
						byte[] bytes = new byte[header >> 1];
						Array.Copy(mData, mPosition, bytes, 0, bytes.Length);
						mPosition += bytes.Length;
						mObjects.Add(bytes);
						return bytes;
					}
					case ARRAY: return ReadArray();
					case OBJECT: return ReadObject();
				}
				throw new NotSupportedException("AMF3 marker " + marker + " is not supported");
			}

			private object ReadArray()
			{
				int header = ReadU29();
				if ((header & 1) == 0) return mObjects[header >> 1];
				int count = header >> 1;
				string key = ReadString();
				// A non-empty first key means an associative array. Named keys come first, then
				// the dense items keyed "0", "1" and so on. The map is added to the table before
				// its children, so nested references to it resolve.
				if (key.Length > 0)
				{
					Dictionary<string, object> map = new Dictionary<string, object>();
					mObjects.Add(map);
					for (; key.Length > 0; key = ReadString()) map[key] = ReadValue();
					for (int i = 0; i < count; i++) map[i.ToString()] = ReadValue();
					return map;
				}
				List<object> list = new List<object>(count);
				mObjects.Add(list);
				for (int i = 0; i < count; i++) list.Add(ReadValue());
				return list;
			}

			private object ReadObject()
			{
				int header = ReadU29();
				if ((header & 1) == 0) return mObjects[header >> 1];
				Traits traits;
				// With bit 2 clear, the traits are a reference to an earlier one at index header
				// >> 2.
				if ((header & 2) == 0) traits = mTraits[header >> 2];
				else
				{
					if ((header & 4) != 0) throw new NotSupportedException("AMF3 externalizable objects are not supported");
					traits = new Traits { ClassName = ReadString(), IsDynamic = (header & 8) != 0 };
					int memberCount = header >> 4;
					for (int i = 0; i < memberCount; i++) traits.Members.Add(ReadString());
					mTraits.Add(traits);
				}
				Type type = TypeOfAlias(traits.ClassName);
				// Passing true lets types with a non-public parameterless constructor be created.
				object result = type != null ? Activator.CreateInstance(type, true) : new Dictionary<string, object>();
				// Added before the members are read, so an object that refers to itself resolves
				// to this instance.
				mObjects.Add(result);
				foreach (string member in traits.Members) Set(result, member, ReadValue());
				if (traits.IsDynamic)
				{
					for (string key = ReadString(); key.Length > 0; key = ReadString()) Set(result, key, ReadValue());
				}
				return result;
			}

			/// <summary>
			/// Public or non-public fields are tried first, then writable properties. A member that
			/// matches neither is dropped.
			/// </summary>
			private static void Set(object aTarget, string aName, object aValue)
			{
				Dictionary<string, object> map = aTarget as Dictionary<string, object>;
				if (map != null) { map[aName] = aValue; return; }
				FieldInfo field = aTarget.GetType().GetField(aName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (field != null) { field.SetValue(aTarget, Convert(aValue, field.FieldType)); return; }
				PropertyInfo property = aTarget.GetType().GetProperty(aName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (property != null && property.CanWrite) property.SetValue(aTarget, Convert(aValue, property.PropertyType));
			}
		}
	}
}
