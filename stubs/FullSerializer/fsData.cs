// Replacement for the FullSerializer library: fsData, a parsed JSON value, kept as a Newtonsoft.Json JToken.
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public sealed class fsData
	{
		internal readonly JToken Token;

		internal fsData(JToken token)
		{
			Token = token ?? JValue.CreateNull();
		}
	}
}
