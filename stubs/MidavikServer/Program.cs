// Stand-in for the game's server deployment: runs the Midavik server stand-in on this machine until killed.
using System;
using System.Threading;

namespace MidavikServer
{
	public static class Program
	{
		public const string DefaultPrefix = "http://127.0.0.1:8085/";

		/// <summary>MidavikServer [prefix (default http://127.0.0.1:8085/)] [content root, the folder holding Content/] [data file]</summary>
		public static void Main(string[] args)
		{
			GameServer server = new GameServer(args.Length > 1 ? args[1] : null, args.Length > 2 ? args[2] : null);
			server.Start(args.Length > 0 ? args[0] : DefaultPrefix);
			Console.WriteLine($"Midavik server stand-in listening on http://127.0.0.1:{server.Port}/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
