namespace allalor.common.json
{
	using System;

	using FullSerializer;

	public static class JSON
	{
		static JSON()
		{
			// Create Serializer instance
			Serializer = new fsSerializer();
		}

		/// <summary>
		/// One fsSerializer shared by every call.
		/// </summary>
		public static fsSerializer Serializer { get; private set; }

		[Obsolete("Use 'ToJson(T)' instead.")]
		public static string ToJSON<T>(T obj) where T : class
		{
			return ToJson(obj);
		}

		[Obsolete("Use 'FromJson<T>(string)' instead.")]
		public static T FromJSON<T>(string json) where T : class
		{
			return FromJson<T>(json);
		}

		[Obsolete("Use 'FromJson(string, Type)' instead.")]
		public static object FromJSON(string json, Type objectType)
		{
			return FromJson(json, objectType);
		}

		public static string ToJson<T>(T obj, bool prettyPrint = false, bool stripMetaData = true) where T : class
		{
			// Serialize into fsData
			fsData jsondata;
			// AssertSuccess throws on failure, so errors surface as exceptions rather than a null
			// result.
			Serializer.TrySerialize(obj, out jsondata).AssertSuccess();

			// Remove embeded metadata
			if (stripMetaData) {
				// Stripping removes the type and reference metadata, so derived types and shared
				// references are not restored when the output is read back.
				fsSerializer.StripDeserializationMetadata(ref jsondata);
			}

			// Return a JSON string representing the provided object.
			return prettyPrint ? fsJsonPrinter.PrettyJson(jsondata) : fsJsonPrinter.CompressedJson(jsondata);
		}

		public static T FromJson<T>(string json) where T : class
		{
			// Parse the json string into an fsData
			fsData jsondata = fsJsonParser.Parse(json);

			// Deserialize the data into our instance
			T instance = null;
			// Starts null so the serializer creates the instance.
			Serializer.TryDeserialize(jsondata, ref instance).AssertSuccess();

			return instance;
		}

		public static object FromJson(string json, Type objectType)
		{
			// Parse the json string into an fsData
			fsData jsondata = fsJsonParser.Parse(json);

			// Deserialize the data into our instnace
			object instance = null;
			Serializer.TryDeserialize(jsondata, objectType, ref instance).AssertSuccess();

			return instance;
		}
	}
}
