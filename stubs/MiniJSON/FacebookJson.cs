// Replacement for the Facebook SDK's Facebook.MiniJSON.Json: Deserialize only, parsing done by Newtonsoft.Json.
namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return global::MiniJSON.MiniJsonReader.Deserialize(json);
		}
	}
}
