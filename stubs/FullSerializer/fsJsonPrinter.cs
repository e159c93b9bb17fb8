// Replacement for the FullSerializer library: fsJsonPrinter, fsData written as JSON text by Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;

namespace FullSerializer
{
	public static class fsJsonPrinter
	{
		public static string CompressedJson(fsData data)
		{
			return Write(data, Formatting.None);
		}

		public static string PrettyJson(fsData data)
		{
			return Write(data, Formatting.Indented);
		}

		private static string Write(fsData data, Formatting formatting)
		{
			StringWriter text = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
			using (JsonTextWriter writer = new JsonTextWriter(text))
			{
				writer.Formatting = formatting;
				writer.IndentChar = '\t';
				writer.Indentation = 1;
				data.Token.WriteTo(writer);
			}
			return text.ToString();
		}
	}
}
