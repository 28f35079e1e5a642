using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Game.Tests
{
	/// <summary>Starts the server stand-in on a loopback port of its own and runs the Player with a script.</summary>
	public sealed class Harness : IDisposable
	{
		public static readonly string Root = FindRoot();
		public readonly GameServer.Server Server;
		public readonly int Port;
		public readonly string Data = Path.Combine(Path.GetTempPath(), "cp-test-" + Guid.NewGuid().ToString("N"));

		public Harness(bool startServer = true)
		{
			Port = FreePort();
			Server = new GameServer.Server(Port, Path.Combine(Root, "config"), Path.Combine(Root, "stubs/GameServer/bundles"));
			if (startServer) Server.Start();
			Directory.CreateDirectory(Data);
		}

		/// <summary>Runs `Player mode` over the script (one command a line) and returns what it printed.</summary>
		public string Play(string script, string mode = "game")
		{
			ProcessStartInfo psi = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			};
			foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), mode, "--server", "127.0.0.1:" + Port, "--data", Data })
				psi.ArgumentList.Add(a);
			using (Process p = Process.Start(psi))
			{
				var err = p.StandardError.ReadToEndAsync();
				var output = p.StandardOutput.ReadToEndAsync();
				p.StandardInput.Write(script.Replace("\t", ""));
				p.StandardInput.Close();
				if (!p.WaitForExit(180000)) { p.Kill(true); throw new TimeoutException(output.Result); }
				return output.Result + err.Result;
			}
		}

		/// <summary>The save the game reads at start, written as the game writes it (3DES); fields not given keep a new user's values.</summary>
		public void Save(string json) { File.WriteAllText(SaveFile, Crypto3DES.Encrypt3DES(json)); }

		public string Saved() { return Crypto3DES.Decrypt3DES(File.ReadAllText(SaveFile)); }

		public string SaveFile { get { return Path.Combine(Data, "User.json"); } }

		/// <summary>The boot every game test starts with: tap the cover, load, let the cover leave.</summary>
		public const string Boot = "wait 1\nclick UI_UICover/backgroundObject\nwait 8\n";

		public void Dispose()
		{
			Server.Stop();
			try { Directory.Delete(Data, true); } catch (IOException) { }
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static string FindRoot()
		{
			string d = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(d, "Game.csproj"))) d = Path.GetDirectoryName(d);
			return d;
		}
	}
}
