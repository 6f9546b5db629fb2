// Stand-in for the game's server: runs GameServer.Server on 127.0.0.1 at the port given (default 8080) until killed.
using System;
using System.Threading;

namespace GameServer
{
	public class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			Server server = Server.Start(port);
			Console.WriteLine("Game server stand-in listening on " + server.Url);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
