// Replacement for the FullSerializer library: fsSerializer, objects to and from fsData by fsMapper's reflection.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public class fsSerializer
	{
		private static readonly string[] MetadataKeys = { "$id", "$ref", "$version", "$type" };

		public fsResult TrySerialize<T>(T instance, out fsData data)
		{
			try
			{
				// No $type, $id or $ref entries are written, unlike FullSerializer, which adds
				// them for a runtime type other than the declared one and for shared or cyclic
				// references.
				data = new fsData(fsMapper.Serialize(instance));
				return fsResult.Success;
			}
			catch (Exception e)
			{
				data = null;
				return fsResult.Fail("Serializing " + typeof(T) + ": " + e.Message);
			}
		}

		public fsResult TryDeserialize<T>(fsData data, ref T instance)
		{
			object boxed = instance;
			fsResult result = TryDeserialize(data, typeof(T), ref boxed);
			if (!result.Failed)
			{
				instance = (T)boxed;
			}
			return result;
		}

		public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
		{
			if (data == null)
			{
				return fsResult.Fail("No data to deserialize into " + storageType);
			}
			try
			{
				result = fsMapper.Deserialize(data.Token, storageType, result);
				return fsResult.Success;
			}
			catch (Exception e)
			{
				return fsResult.Fail("Deserializing " + storageType + ": " + e.Message);
			}
		}

		public static void StripDeserializationMetadata(ref fsData data)
		{
			if (data == null)
			{
				return;
			}
			data = new fsData(Strip(data.Token));
		}

		private static JToken Strip(JToken token)
		{
			JObject obj = token as JObject;
			if (obj != null)
			{
				JToken content;
				if (obj.TryGetValue("$content", out content))
				{
					return Strip(content);
				}
				JObject stripped = new JObject();
				foreach (JProperty property in obj.Properties())
				{
					if (Array.IndexOf(MetadataKeys, property.Name) < 0)
					{
						stripped.Add(property.Name, Strip(property.Value));
					}
				}
				return stripped;
			}
			JArray array = token as JArray;
			if (array != null)
			{
				JArray stripped = new JArray();
				foreach (JToken item in array)
				{
					stripped.Add(Strip(item));
				}
				return stripped;
			}
			return token;
		}
	}
}
