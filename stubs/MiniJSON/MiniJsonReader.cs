// Replacement for MiniJSON (the shared reader behind Facebook.MiniJSON.Json and MiniJSON.Json): text parsed by Newtonsoft.Json, turned into Dictionary<string,object>, List<object>, string, long, double, bool and null.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	internal static class MiniJsonReader
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					return ToPlain(JToken.ReadFrom(reader));
				}
			}
			catch (JsonException)
			{
				return null;
			}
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
				case JTokenType.Integer:
					object integer = ((JValue)token).Value;
					if (integer is long)
					{
						return integer;
					}
					// beyond the range of long: MiniJSON falls back to a double
					return (double)token;
				case JTokenType.Float:
					return (double)token;
				case JTokenType.Boolean:
					return (bool)token;
				case JTokenType.String:
					return (string)token;
				default:
					return null;
			}
		}
	}
}
