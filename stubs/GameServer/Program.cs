// Stand-in for the game's server process: `GameServer --port 8085 --config config [--bundles DIR]`.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8085;
			string config = "config", bundles = Path.Combine(AppContext.BaseDirectory, "bundles");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--config": config = args[i + 1]; break;
					case "--bundles": bundles = args[i + 1]; break;
					default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			new Server(port, config, bundles).Start();
			Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
