using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Boot and load, restore from the server, save and sync; and the rules under them.</summary>
	public class BootSaveTests
	{
		/// <summary>
		/// Appended to scripts so the output ends with the main screen's labels, such as level and
		/// coin, for the assertions.
		/// </summary>
		const string Hud = "show UI_UIMain\n";

		/// <summary>
		/// The device id the game wrote into the data folder. It is the key of this player in
		/// Server.Users.
		/// </summary>
		static string Uid(Harness h) { return File.ReadAllText(Path.Combine(h.Data, "deviceUniqueIdentifier")); }

		[Fact]
		public void BootLoadsTablesAndHud()
		{
			using (var h = new Harness())
			{
				string o = h.Play(Harness.Boot + "show Active\nshow container_coin\n");
				// Every table in the config folder must have been copied into the data folder's
				// Config directory; the test compares file counts.
				Assert.Equal(Directory.GetFiles(Path.Combine(Harness.Root, "config")).Length, Directory.GetFiles(Path.Combine(h.Data, "Config")).Length);
				Assert.Contains("userLevel label=\"1\"", o);
				Assert.Contains("userCoin label=\"50\"", o);
				Assert.Contains("container_coin/Coin_Coin", o);
				// After Boot the cover screen must no longer be active.
				Assert.DoesNotContain("Active/UI_UICover", o);
				Assert.Contains("tipsLab label=\"", h.Play("wait 1\nshow UI_UICover\n")); // from the cached tips table
			}
		}

		[Theory]
		[InlineData("okObject", "1234")]
		[InlineData("closeObject", "50")]
		public void RestoreFromServer(string button, string coin)
		{
			using (var h = new Harness())
			{
				h.Play(Harness.Boot);
				// Raises the saved coin from the new user's 50 to 1234. The next boot uploads that
				// value, and then the local save is deleted.
				h.Save(h.Saved().Replace("\"coin\":50,", "\"coin\":1234,"));
				h.Play(Harness.Boot); // uploads it
				File.Delete(h.SaveFile);
				// With no local save the game offers the server copy. okObject takes it and shows
				// 1234, while closeObject keeps a new user's 50.
				string o = h.Play("wait 1\nclick UI_UICover/backgroundObject\nwait 3\nshow UI_UIConfirm\nclick UI_UIConfirm/" + button + "\nwait 8\n" + Hud);
				Assert.Contains("download latest saved data from server", o);
				Assert.Contains("userCoin label=\"" + coin + "\"", o);
			}
		}

		[Fact]
		public void ExitSavesAndUploads()
		{
			using (var h = new Harness())
			{
				Assert.Contains("[app] quit", h.Play(Harness.Boot + "click UI_UIBundle/closeObject\nwait 1\nkey Escape\nwait 1\nclick UI_UIConfirmExit/okObject\nwait 1\n"));
				Assert.Contains("\"loginTimes\":1", h.Saved());
				// The file on disk is 3DES-encrypted, so the field name appears only in the
				// decrypted text that Saved returns.
				Assert.DoesNotContain("loginTimes", File.ReadAllText(h.SaveFile));
				Assert.True((int)h.Server.Users[Uid(h)]["totalOnlineTime"] > 8); // the exit's upload, not the one at 2 s
				h.Play(Harness.Boot);
				// The second boot's login is counted on the server, raising loginTimes to 2.
				Assert.Equal(2, (int)h.Server.Users[Uid(h)]["loginTimes"]);
			}
		}

		[Fact]
		public void OnlyChangedTablesDownload()
		{
			using (var h = new Harness())
			{
				h.Play(Harness.Boot);
				string dir = Path.Combine(h.Data, "Config");
				File.AppendAllText(Path.Combine(dir, "tips.json"), " ");
				// Backdates every table, including tips.json, which was changed by an appended
				// space. A table that is downloaded again gets a newer write time, so only
				// tips.json may be newer than 2000 after the next boot.
				foreach (string f in Directory.GetFiles(dir)) File.SetLastWriteTimeUtc(f, new DateTime(2000, 1, 1));
				h.Play(Harness.Boot);
				Assert.Equal(new[] { "tips.json" }, Directory.GetFiles(dir).Where(f => File.GetLastWriteTimeUtc(f).Year > 2000).Select(Path.GetFileName));
				Assert.Equal(File.ReadAllText(Path.Combine(Harness.Root, "config/tips.json")), File.ReadAllText(Path.Combine(dir, "tips.json")));
			}
		}

		/// <summary>Without tables a failed check alerts and retries till the server is up; with them the game goes on.</summary>
		[Fact]
		public void FailedCheckRetriesOnlyWithoutTips()
		{
			using (var h = new Harness(startServer: false))
			{
				string retry = "click UI_UIAlert/closeObject\nwait 3\nshow UI_UIAlert\n";
				// The first part runs with the server down. After Start, the same retry runs again
				// and then play goes on to the HUD.
				string o = PlayUntil(h, "wait 1\nclick UI_UICover/backgroundObject\nwait 3\n" + retry, h.Server.Start, retry + "wait 8\n" + Hud);
				// Two pieces mean "check internet" was printed exactly once, by the show while the
				// server was down; the retry after Start prints no such label.
				Assert.Equal(2, o.Split("check internet").Length);
				Assert.Contains("userCoin label=\"50\"", o);
				h.Server.Stop();
				// The tables are now cached, so a boot with the server stopped reaches the main
				// screen with no alert.
				o = h.Play(Harness.Boot + Hud);
				Assert.DoesNotContain("check internet", o);
				Assert.Contains("UI_UIMain/userLevel label=\"1\"", o);
			}
		}

		[Fact]
		public void UnreadableSaveMakesNewUser()
		{
			using (var h = new Harness())
			{
				// A save that can't be decrypted or parsed must give a fresh level 1 player with
				// 50 coins.
				File.WriteAllText(h.SaveFile, "not a save");
				string o = h.Play(Harness.Boot + Hud);
				Assert.Contains("userLevel label=\"1\"", o);
				Assert.Contains("userCoin label=\"50\"", o);
			}
		}

		/// <summary>Harness.Play, `then` run between the two parts of the script.</summary>
		static string PlayUntil(Harness h, string first, Action then, string rest)
		{
			// Starts the Player the way Harness.Play does, but with stderr not redirected.
			var psi = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "game", "--server", "127.0.0.1:" + h.Port, "--data", h.Data })
				{ RedirectStandardInput = true, RedirectStandardOutput = true };
			using (Process p = Process.Start(psi))
			{
				string o = "", l;
				// The wait 0 command acts as a marker. The reader stops at its echoed line "> wait
				// 0", so then() runs only after the Player has handled all of the first part.
				p.StandardInput.Write(first + "wait 0\n");
				p.StandardInput.Flush();
				// After 60 s the process tree is killed and the output read so far is put into the
				// exception.
				if (!Task.Run(() => { while ((l = p.StandardOutput.ReadLine()) != null && l != "> wait 0") o += l + "\n"; }).Wait(60000))
				{ p.Kill(true); throw new TimeoutException(o); }
				then();
				p.StandardInput.Write(rest);
				// Closing stdin ends the script, so ReadToEnd returns once the Player has finished
				// the rest.
				p.StandardInput.Close();
				return o + p.StandardOutput.ReadToEnd();
			}
		}
	}

	[CollectionDefinition("BootSaveEngine", DisableParallelization = true)]
	public class BootSaveEngine { }

	// in the test process (the engine's state is static), so alone
	[Collection("BootSaveEngine")]
	public class BootSaveApiTests
	{
		[Fact]
		public void GameApiRoutesRepliesToCallers()
		{
			using (var h = new Harness())
			{
				Engine.Reset(AppContext.BaseDirectory, h.Data);
				API.apiUrl = "http://127.0.0.1:" + h.Port + "/coinpusher_android/api/coinpusher.php";
				Global.platform = "Android";
				var got = new List<string>();
				Engine.Output = got.Add;
				GameAPI.ConfirmPurchase(null, "x", "unknown", "1", "1");
				GameAPI.DownloadUserData(i => got.Add("load " + i.code + " " + i.jsonData.Count));
				GameAPI.BuyItemReport(i => got.Add("report " + i.code + " " + i.jsonData.ContainsKey("nonce")), "x", 7000, 1, 1, "");
				Engine.Run(1);
				Engine.Output = Console.WriteLine;
				// ConfirmPurchase, given null as its first argument, adds no line. The two replies
				// reach their own callbacks in the order of the calls. Output is reset to the
				// console before the assertion.
				Assert.Equal(new[] { "load 0 0", "report 0 True" }, got);
			}
		}
	}
}
