// Stand-in for the game's REST server: answers on 127.0.0.1.
namespace GameServer
{
	public static class ServerInfo
	{
		public const string Host = "127.0.0.1";
	}
}
