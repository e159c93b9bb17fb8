// Replacement for the FullSerializer library: the reflection that maps objects to and from JSON tokens (public fields and get/set properties, [fsProperty] members).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	internal static class fsMapper
	{
		private sealed class Member
		{
			public string JsonName;
			public Type MemberType;
			public FieldInfo Field;
			public PropertyInfo Property;

			public object Get(object target)
			{
				return Field != null ? Field.GetValue(target) : Property.GetValue(target, null);
			}

			public bool CanSet
			{
				get { return Field != null || Property.GetSetMethod(true) != null; }
			}

			public void Set(object target, object value)
			{
				if (Field != null)
				{
					Field.SetValue(target, value);
				}
				else
				{
					Property.SetValue(target, value, null);
				}
			}
		}

		private static readonly Dictionary<Type, List<Member>> sMembers = new Dictionary<Type, List<Member>>();

		public static object CreateInstance(Type type)
		{
			if (type.IsValueType)
			{
				return Activator.CreateInstance(type);
			}
			if (type.IsAbstract || type.IsInterface)
			{
				throw new InvalidOperationException("Cannot create an instance of abstract type " + type);
			}
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				return ctor.Invoke(null);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// ---- object -> JToken ----

		public static JToken Serialize(object value)
		{
			if (value == null)
			{
				return JValue.CreateNull();
			}
			fsData data = value as fsData;
			if (data != null)
			{
				return data.Token.DeepClone();
			}
			Type type = value.GetType();
			if (value is string)
			{
				return new JValue((string)value);
			}
			if (value is char)
			{
				return new JValue(value.ToString());
			}
			if (value is bool)
			{
				return new JValue((bool)value);
			}
			if (type.IsEnum)
			{
				return new JValue(value.ToString());
			}
			if (value is float)
			{
				return new JValue(double.Parse(((float)value).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
			}
			if (value is double)
			{
				return new JValue((double)value);
			}
			if (value is decimal)
			{
				return new JValue((decimal)value);
			}
			if (value is ulong)
			{
				return new JValue((ulong)value);
			}
			if (type.IsPrimitive)
			{
				return new JValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			if (value is DateTime)
			{
				return new JValue(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
			}
			if (value is DateTimeOffset)
			{
				return new JValue(((DateTimeOffset)value).ToString("o", CultureInfo.InvariantCulture));
			}
			if (value is TimeSpan)
			{
				return new JValue(((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture));
			}
			if (value is Guid)
			{
				return new JValue(value.ToString());
			}
			if (value is Type)
			{
				return new JValue(((Type)value).FullName);
			}
			IDictionary dictionary = value as IDictionary;
			if (dictionary != null)
			{
				JObject obj = new JObject();
				foreach (DictionaryEntry entry in dictionary)
				{
					obj[KeyToString(entry.Key)] = Serialize(entry.Value);
				}
				return obj;
			}
			IEnumerable sequence = value as IEnumerable;
			if (sequence != null)
			{
				JArray array = new JArray();
				foreach (object item in sequence)
				{
					array.Add(Serialize(item));
				}
				return array;
			}
			JObject result = new JObject();
			foreach (Member member in GetMembers(type))
			{
				result[member.JsonName] = Serialize(member.Get(value));
			}
			return result;
		}

		private static string KeyToString(object key)
		{
			IFormattable formattable = key as IFormattable;
			if (formattable != null && !(key is Enum))
			{
				return formattable.ToString(null, CultureInfo.InvariantCulture);
			}
			return key.ToString();
		}

		// ---- JToken -> object ----

		public static object Deserialize(JToken token, Type type, object existing)
		{
			if (type == typeof(fsData))
			{
				return new fsData(token.DeepClone());
			}
			Type underlying = Nullable.GetUnderlyingType(type);
			if (token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
			{
				if (type.IsValueType && underlying == null)
				{
					return Activator.CreateInstance(type);
				}
				return null;
			}
			if (underlying != null)
			{
				type = underlying;
			}
			if (type == typeof(object))
			{
				return ToPlain(token);
			}
			JValue value = token as JValue;
			if (value != null)
			{
				return FromValue(value, type);
			}
			JArray array = token as JArray;
			if (array != null)
			{
				return FromArray(array, type);
			}
			JObject obj = (JObject)token;
			Type dictionaryType = FindGeneric(type, typeof(IDictionary<,>));
			if (dictionaryType != null || typeof(IDictionary).IsAssignableFrom(type))
			{
				return FromObjectToDictionary(obj, type, dictionaryType);
			}
			if (type.IsPrimitive || type == typeof(string) || type.IsEnum || type.IsArray)
			{
				throw new FormatException("Expected a " + type.Name + " but found a JSON object");
			}
			object instance = existing ?? CreateInstance(type);
			foreach (Member member in GetMembers(instance.GetType()))
			{
				JToken memberToken;
				if (!obj.TryGetValue(member.JsonName, out memberToken) || !member.CanSet)
				{
					continue;
				}
				object current = null;
				if (!member.MemberType.IsValueType && memberToken.Type == JTokenType.Object)
				{
					current = member.Get(instance);
				}
				member.Set(instance, Deserialize(memberToken, member.MemberType, current));
			}
			return instance;
		}

		private static object FromValue(JValue value, Type type)
		{
			object raw = value.Value;
			if (type == typeof(string))
			{
				if (raw is string)
				{
					return raw;
				}
				return Convert.ToString(raw, CultureInfo.InvariantCulture);
			}
			if (type.IsEnum)
			{
				string name = raw as string;
				if (name != null)
				{
					return Enum.Parse(type, name, true);
				}
				return Enum.ToObject(type, Convert.ToInt64(raw, CultureInfo.InvariantCulture));
			}
			if (type == typeof(bool))
			{
				string text = raw as string;
				return text != null ? bool.Parse(text) : Convert.ToBoolean(raw, CultureInfo.InvariantCulture);
			}
			if (type == typeof(char))
			{
				string text = Convert.ToString(raw, CultureInfo.InvariantCulture);
				return text.Length > 0 ? text[0] : '\0';
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
			}
			if (type == typeof(DateTime))
			{
				if (raw is DateTime)
				{
					return raw;
				}
				if (raw is string)
				{
					return DateTime.Parse((string)raw, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				}
				return DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(raw, CultureInfo.InvariantCulture)).UtcDateTime;
			}
			if (type == typeof(DateTimeOffset))
			{
				return DateTimeOffset.Parse(Convert.ToString(raw, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			}
			if (type == typeof(TimeSpan))
			{
				return TimeSpan.Parse(Convert.ToString(raw, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			}
			if (type == typeof(Guid))
			{
				return Guid.Parse(Convert.ToString(raw, CultureInfo.InvariantCulture));
			}
			if (type == typeof(Type))
			{
				return FindType(Convert.ToString(raw, CultureInfo.InvariantCulture));
			}
			throw new FormatException("Cannot convert JSON value " + value.ToString() + " to " + type);
		}

		private static Type FindType(string name)
		{
			Type type = Type.GetType(name);
			if (type != null)
			{
				return type;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(name);
				if (type != null)
				{
					return type;
				}
			}
			throw new FormatException("Unknown type " + name);
		}

		private static object FromArray(JArray array, Type type)
		{
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				Array result = Array.CreateInstance(elementType, array.Count);
				for (int i = 0; i < array.Count; i++)
				{
					result.SetValue(Deserialize(array[i], elementType, null), i);
				}
				return result;
			}
			Type collectionType = FindGeneric(type, typeof(ICollection<>));
			if (collectionType == null)
			{
				collectionType = FindGeneric(type, typeof(IEnumerable<>));
			}
			Type itemType = collectionType != null ? collectionType.GetGenericArguments()[0] : typeof(object);
			object list;
			if (type.IsInterface || type.IsAbstract)
			{
				list = Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
			}
			else
			{
				list = CreateInstance(type);
			}
			IList plainList = list as IList;
			MethodInfo add = null;
			if (plainList == null)
			{
				Type addTarget = FindGeneric(list.GetType(), typeof(ICollection<>));
				if (addTarget == null)
				{
					throw new FormatException("Cannot fill " + type + " from a JSON array");
				}
				add = addTarget.GetMethod("Add");
			}
			foreach (JToken item in array)
			{
				object element = Deserialize(item, itemType, null);
				if (plainList != null)
				{
					plainList.Add(element);
				}
				else
				{
					add.Invoke(list, new object[] { element });
				}
			}
			return list;
		}

		private static object FromObjectToDictionary(JObject obj, Type type, Type dictionaryType)
		{
			Type keyType = typeof(object);
			Type valueType = typeof(object);
			if (dictionaryType != null)
			{
				Type[] args = dictionaryType.GetGenericArguments();
				keyType = args[0];
				valueType = args[1];
			}
			object dictionary;
			if (type.IsInterface || type.IsAbstract)
			{
				dictionary = Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(keyType, valueType));
			}
			else
			{
				dictionary = CreateInstance(type);
			}
			IDictionary plain = dictionary as IDictionary;
			MethodInfo setItem = null;
			if (plain == null)
			{
				setItem = dictionaryType.GetProperty("Item").GetSetMethod();
			}
			foreach (JProperty property in obj.Properties())
			{
				object key = KeyFromString(property.Name, keyType);
				object item = Deserialize(property.Value, valueType, null);
				if (plain != null)
				{
					plain[key] = item;
				}
				else
				{
					setItem.Invoke(dictionary, new object[] { key, item });
				}
			}
			return dictionary;
		}

		private static object KeyFromString(string key, Type keyType)
		{
			if (keyType == typeof(string) || keyType == typeof(object))
			{
				return key;
			}
			return FromValue(new JValue(key), Nullable.GetUnderlyingType(keyType) ?? keyType);
		}

		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties())
					{
						dictionary[property.Name] = ToPlain(property.Value);
					}
					return dictionary;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token)
					{
						list.Add(ToPlain(item));
					}
					return list;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)token).Value;
			}
		}

		private static Type FindGeneric(Type type, Type definition)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
			{
				return type;
			}
			foreach (Type implemented in type.GetInterfaces())
			{
				if (implemented.IsGenericType && implemented.GetGenericTypeDefinition() == definition)
				{
					return implemented;
				}
			}
			return null;
		}

		// ---- members ----

		private static List<Member> GetMembers(Type type)
		{
			lock (sMembers)
			{
				List<Member> members;
				if (sMembers.TryGetValue(type, out members))
				{
					return members;
				}
				members = new List<Member>();
				HashSet<string> seen = new HashSet<string>();
				List<Type> chain = new List<Type>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					chain.Insert(0, t);
				}
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (int i = chain.Count - 1; i >= 0; i--)
				{
					List<Member> declared = new List<Member>();
					foreach (FieldInfo field in chain[i].GetFields(flags))
					{
						fsPropertyAttribute attribute = field.GetCustomAttribute<fsPropertyAttribute>(true);
						if (field.Name.IndexOf('<') >= 0 && attribute == null)
						{
							continue;
						}
						// A private field is kept only with [fsProperty] here, and
						// [SerializeField] is ignored; FullSerializer's default
						// fsConfig.SerializeAttributes also lists Unity's SerializeField, so it
						// serializes such fields too.
						if (attribute == null && (!field.IsPublic || field.IsDefined(typeof(NonSerializedAttribute), false)))
						{
							continue;
						}
						Member member = new Member();
						member.JsonName = JsonName(attribute, field.Name);
						member.MemberType = field.FieldType;
						member.Field = field;
						declared.Add(member);
					}
					foreach (PropertyInfo property in chain[i].GetProperties(flags))
					{
						if (property.GetIndexParameters().Length > 0 || !property.CanRead)
						{
							continue;
						}
						fsPropertyAttribute attribute = property.GetCustomAttribute<fsPropertyAttribute>(true);
						// Any property with a public getter and setter is taken, auto-property or
						// not, and one with a non-public setter is skipped; FullSerializer's
						// defaults are SerializeNonAutoProperties false and
						// SerializeNonPublicSetProperties true, the opposite on both counts.
						if (attribute == null && (property.GetGetMethod() == null || property.GetSetMethod() == null))
						{
							continue;
						}
						Member member = new Member();
						member.JsonName = JsonName(attribute, property.Name);
						member.MemberType = property.PropertyType;
						member.Property = property;
						declared.Add(member);
					}
					// derived members come first in the walk, so an override or 'new' member hides the base one
					foreach (Member member in declared)
					{
						if (seen.Add(member.JsonName))
						{
							members.Add(member);
						}
					}
				}
				// members in declaration order, base class first
				List<Member> ordered = new List<Member>();
				for (int i = 0; i < chain.Count; i++)
				{
					foreach (Member member in members)
					{
						MemberInfo info = member.Field != null ? (MemberInfo)member.Field : member.Property;
						if (info.DeclaringType == chain[i])
						{
							ordered.Add(member);
						}
					}
				}
				sMembers[type] = ordered;
				return ordered;
			}
		}

		private static string JsonName(fsPropertyAttribute attribute, string memberName)
		{
			return attribute != null && !string.IsNullOrEmpty(attribute.Name) ? attribute.Name : memberName;
		}
	}
}
