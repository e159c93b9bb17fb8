// Replacement for the FullSerializer library: fsJsonParser.Parse(string), text parsed by Newtonsoft.Json.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public static class fsJsonParser
	{
		public static fsData Parse(string input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}
			using (JsonTextReader reader = new JsonTextReader(new StringReader(input)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				JToken token = JToken.ReadFrom(reader);
				while (reader.Read())
				{
					if (reader.TokenType != JsonToken.Comment)
					{
						throw new JsonReaderException("Unexpected content after the JSON value at position " + reader.LinePosition);
					}
				}
				return new fsData(token);
			}
		}
	}
}
