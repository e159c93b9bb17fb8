// Replacement for MiniJSON's Json class (global MiniJSON namespace): Deserialize only, parsing done by Newtonsoft.Json.
namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return MiniJsonReader.Deserialize(json);
		}
	}
}
