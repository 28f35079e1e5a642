/*
 * Checks the player's printed output for reminders, ad fallbacks, the billing and ad demo screens,
 * bundle downloads and analytics hits. Most cases drive a scripted session through Harness.Play.
 * Run is used where a test needs its own time zone or its own copy of the player. Rig builds that
 * copy, together with a bundle server on a free loopback port. InOrder turns expected fragments
 * into one regex, so an assertion checks order as well as presence. PurchaseFailureTests sets
 * static engine state, so its collection runs alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Reminders, ads, billing and ad screens, asset bundles, analytics.</summary>
	public class PluginTests
	{
		/// <summary>
		/// Joins escaped fragments with .* in single-line mode, so they must appear in order with
		/// anything, newlines included, between them: InOrder("a.b", "c") gives (?s)a\.b.*c.
		/// </summary>
		static string InOrder(params string[] s) { return "(?s)" + string.Join(".*", s.Select(Regex.Escape)); }

		/// <summary>
		/// Starts dotnet with args, feeds it the script on standard input and returns its whole
		/// standard output. A null tz leaves the child's time zone as inherited.
		/// </summary>
		static string Run(string script, string tz, params string[] args)
		{
			ProcessStartInfo psi = new ProcessStartInfo("dotnet", args) { RedirectStandardInput = true, RedirectStandardOutput = true };
			if (tz != null) psi.Environment["TZ"] = tz;
			using (Process p = Process.Start(psi))
			{
				p.StandardInput.Write(script);
				// Closing standard input ends the script for the child. ReadToEnd returns only
				// once the child closes its output.
				p.StandardInput.Close();
				return p.StandardOutput.ReadToEnd();
			}
		}

		[Fact]
		public void Reminders()
		{
			using (var h = new Harness())
			{
				string o = h.Play(Harness.Boot + "wait 600\n");
				// The cancel line must come before the reminder, and the app name must occur
				// exactly twice in the whole transcript.
				Assert.Matches(InOrder("all pending cancelled", Config.APPNAME + ": Your coins are waiting!"), o);
				Assert.Equal(2, Regex.Matches(o, Config.APPNAME).Count);
			}
		}

		[Fact]
		public void Ads()
		{
			using (var h = new Harness())
			{
				// Splitting on the echoed tap command puts boot and the close click in the first
				// part and everything from the tap onward in the second.
				string[] o = h.Play(Harness.Boot + "click UI_UIBundle/closeObject\ntap 360 1200\nwait 40\nwait 5\n").Split("> tap");
				Assert.Contains("banner requested: no ad received\n[ads] Chartboost interstitial shown", o[0]);
				// No interstitial may be mentioned after the tap until the echoed wait 5 line, nor
				// after that line before the AdMob request that falls back to Chartboost. So the
				// first interstitial after the tap comes only after the 40 s wait.
				Assert.Matches(@"^(?:(?!interstitial)[\s\S])*> wait 5\n(?:(?!interstitial)[\s\S])*\[ads\] AdMob interstitial requested: no ad received\n\[ads\] Chartboost", o[1]);
			}
		}

		[Fact]
		public void BillingScreen()
		{
			// The seven presses line up one to one with the seven expected fragments. The first
			// Buy, made before the inventory query, and the later Buy and Consume are all expected
			// to fail.
			string[] b = { "Initialize IAB", "Buy Test Item", "Get Inventory Infos", "Show Inventory Info", "Buy Test Item", "Consume Test Item", "Show Purchase Logs" };
			using (var h = new Harness())
				Assert.Matches(InOrder("IAB Init Success!!", "call 'QueryInventory' first!", "Infos success!!", "PID [ android.test.purchased ]",
					"failed: not paid", "failed: not owned", "Purchase Log----------\n\""), h.Play(string.Concat(b.Select(x => "button " + x + "\nwait 0.1\nshow AppMain\n")), "iab"));
		}

		[Fact]
		public void AdDemoScreen()
		{
			using (var h = new Harness())
				Assert.Matches(InOrder("Banner\n[ads] AdMob banner requested: no ad received\n[ads] Chartboost", "banner hidden",
					"Institial\n[ads] AdMob interstitial requested: no ad received\n[ads] Chartboost", "CB Institial\n[ads] Chartboost interstitial shown"),
					h.Play("button Show AdMob Banner\nbutton Hide AdMob Banner\nbutton Show AdMob Institial\nbutton Show CB Institial\n", "ads"));
		}

		/// <summary>A copy of the Player whose boot config points at a server of its own, which serves a copy of the bundle folder.</summary>
		sealed class Rig : IDisposable
		{
			/// <summary>
			/// A fresh temp root for each rig, ending in a slash so that the paths below can be
			/// built by concatenation.
			/// </summary>
			public readonly string Dir = Path.Combine(Path.GetTempPath(), "cp-plug-" + Guid.NewGuid().ToString("N")) + "/";
			public readonly GameServer.Server Server;

			public Rig()
			{
				// Copies the built player into player/ and the stub bundles into served/, keeping
				// relative paths, so each rig can change its own config and bundles.
				foreach (var (from, to) in new[] { (AppContext.BaseDirectory, "player"), (Harness.Root + "/stubs/GameServer/bundles", "served") })
					foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
					{
						string t = Path.Combine(Dir, to, Path.GetRelativePath(from, f));
						Directory.CreateDirectory(Path.GetDirectoryName(t));
						File.Copy(f, t);
					}
				// Port 0 lets the OS pick a free loopback port. The listener is stopped so that
				// the bundle server can bind that port.
				TcpListener l = new TcpListener(IPAddress.Loopback, 0);
				l.Start();
				int port = ((IPEndPoint)l.LocalEndpoint).Port;
				l.Stop();
				string boot = Dir + "player/Resources/Config/bootConfig.xml";
				// Every :digits/ in the copied boot config becomes the new port, so this copy of
				// the player asks this rig's server.
				File.WriteAllText(boot, Regex.Replace(File.ReadAllText(boot), @":\d+/", ":" + port + "/"));
				(Server = new GameServer.Server(port, Harness.Root + "/config", Dir + "served")).Start();
			}

			/// <summary>
			/// The data folder lives inside the rig, so the bundle cache persists between Play
			/// calls on one rig.
			/// </summary>
			public string Play() { return Run("wait 1\n", null, Dir + "player/Player.dll", "bundles", "--data", Dir + "data"); }

			public void Dispose()
			{
				Server.Stop();
				Directory.Delete(Dir, true);
			}
		}

		[Fact]
		public void Bundles()
		{
			using (Rig r = new Rig())
			{
				// The second bundle is a copy of prefabs, and its entry goes before <GameObject>
				// so that the config lists both.
				File.Copy(r.Dir + "served/Android/prefabs.unity3d", r.Dir + "served/Android/more.unity3d");
				string config = r.Dir + "served/bundleConfig.xml";
				File.WriteAllText(config, File.ReadAllText(config).Replace("<GameObject>", "<bundle name=\"more\" md5=\"1\" /><GameObject>"));
				// Each download message is followed by a newline and then the full cache path, and
				// both bundles must be written before ready.
				Assert.Matches(InOrder("Write file to: \n" + r.Dir + "data/Bundles/prefabs.unity3d", "Write file to: \n" + r.Dir + "data/Bundles/more.unity3d",
					"bundles: ready", "asset: Coin"), r.Play());
				r.Server.Stop();
				// With the server stopped, the cached bundle is used and the Coin asset still
				// loads.
				Assert.Matches(InOrder("Can't get the remote config", "Using local bundle", "asset: Coin"), r.Play());
				File.Delete(r.Dir + "player/Resources/Config/bootConfig.xml");
				// Once the boot config is gone, no bundles: line may appear anywhere after the
				// missing-config message.
				Assert.Matches("(?s)Can't find Config/bootConfig(?!.*bundles:)", r.Play());
			}
		}

		/// <summary>The start after a first one: the bundle as cached, changed, missing on the server, named outside the cache.</summary>
		[Theory]
		[InlineData("prefabs", "7dea362b3fac8e00956a4952a3d4f474", ">>> Using local bundle")]
		[InlineData("prefabs", "changed", "Write file to")]
		[InlineData("gone", "", "bundles: error")]
		[InlineData("../escape", "", "Path is outside the cache folder")]
		public void Bundles_NextStart(string name, string md5, string expected)
		{
			using (Rig r = new Rig())
			{
				// The first start fills the cache under data/Bundles.
				r.Play();
				// The served escape bundle sits one folder above Android, so the ../escape row
				// points at a real file. On the cache side it would land at data/escape.unity3d,
				// which must never exist.
				File.Copy(r.Dir + "served/Android/prefabs.unity3d", r.Dir + "served/escape.unity3d");
				File.WriteAllText(r.Dir + "served/bundleConfig.xml", "<root><bundle name=\"" + name + "\" md5=\"" + md5 + "\" /></root>");
				string o = r.Play();
				Assert.Contains(expected, o);
				// Only the changed-md5 case may print the write line.
				Assert.Equal(expected == "Write file to", o.Contains("Write file to"));
				Assert.False(File.Exists(r.Dir + "data/escape.unity3d"));
			}
		}

		/// <summary>A changed bundle whose download failed is fetched again on the next start.</summary>
		[Fact]
		public void Bundles_FailedDownloadIsRetried()
		{
			using (Rig r = new Rig())
			{
				r.Play();
				string bundle = r.Dir + "served/Android/prefabs.unity3d";
				File.WriteAllText(r.Dir + "served/bundleConfig.xml", "<root><bundle name=\"prefabs\" md5=\"changed\" /></root>");
				// Hiding the served file makes the download of the changed bundle fail.
				File.Move(bundle, bundle + ".off");
				Assert.Contains("bundles: error", r.Play());
				File.Move(bundle + ".off", bundle);
				// The next start downloads again rather than treating the failed attempt as
				// cached.
				Assert.Contains("Write file to", r.Play());
			}
		}

		[Fact]
		public void Analytics()
		{
			using (var h = new Harness())
			{
				h.Play(Harness.Boot);
				// Exactly one load-OK hit, with value, countType and count all 1.
				var hit = Assert.Single(h.Server.Hits, x => x["event"] == "coinblast-android-load-OK");
				Assert.Equal("1 1 1", hit["value"] + " " + hit["countType"] + " " + hit["count"]);
				Assert.Contains(h.Server.Hits, x => x["event"] == "coinblast-android-load-start");
			}
		}

		/// <summary>At a local hour set through TZ: first login row 1 (+5 h), level up to 10 rows 2-3 (+5 h), else 4-8 (+2 h); 23:00-07:59 moves to 08:00.</summary>
		[Theory]
		[InlineData(20, 0, 1, 1, 12)]
		[InlineData(12, 10, 2, 3, 5)]
		[InlineData(22, 11, 4, 8, 10)]
		public void Reminder_Rules(int hour, int level, int lo, int hi, int hours)
		{
			using (var h = new Harness())
			{
				if (level > 0)
					h.Save("{\"level\":" + level + ",\"loginTimes\":1}");
				while (DateTime.UtcNow.Minute == 59 && DateTime.UtcNow.Second > 50) Thread.Sleep(1000);
				// This is the hour offset, in the range -12..11, that puts local time at the
				// wanted hour. For hour 20 at 14 UTC, (6 + 36) % 24 - 12 = 6; at 22 UTC it gives
				// -2. Etc/GMT names carry the opposite sign, so 6 becomes Etc/GMT-6.
				int offset = ((hour - DateTime.UtcNow.Hour) % 24 + 36) % 24 - 12;
				Match m = Regex.Match(Run(Harness.Boot, "Etc/GMT" + (-offset).ToString("+0;-0"), AppContext.BaseDirectory + "Player.dll",
					"game", "--server", "127.0.0.1:" + h.Port, "--data", h.Data), Regex.Escape(Config.APPNAME) + @": (.*) \(in (\d+) s");
				// The shown text must be the Content of a notification row whose Id lies in
				// lo..hi.
				var rows = JsonNode.Parse(File.ReadAllText(Harness.Root + "/config/notification.json")).AsArray().Where(x => (int)x["Id"] >= lo && (int)x["Id"] <= hi);
				Assert.Contains(m.Groups[1].Value, rows.Select(x => (string)x["Content"]));
				// In the first case, 20:00 plus 5 h is 01:00, so the reminder moves to 08:00, 12 h
				// away. In the last case, 22:00 plus 2 h moves from 00:00 to 08:00, 10 h away.
				Assert.Equal(hours * 3600, int.Parse(m.Groups[2].Value));
			}
		}
	}

	/// <summary>
	/// With parallelization disabled, this collection never runs beside another collection.
	/// </summary>
	[CollectionDefinition("PluginsInProcess", DisableParallelization = true)]
	public class PluginsInProcess { }

	/// <summary>Runs the engine stand-in in this process, so alone.</summary>
	[Collection("PluginsInProcess")]
	public class PurchaseFailureTests
	{
		[Theory]
		[InlineData(null, 102)]
		[InlineData(GooglePurchase.GooglePurchaseState.Canceled, 103)]
		[InlineData(GooglePurchase.GooglePurchaseState.Refunded, 102)]
		public void FailedPurchase(GooglePurchase.GooglePurchaseState? state, int code)
		{
			// Engine, GameConfig and Global are static, so each case resets them first.
			Engine.Reset(AppContext.BaseDirectory, Path.GetTempPath());
			GameConfig.ItemList = new List<ItemVO>();
			(Global.loading = new GameObject("Loading").AddComponent<LoadingView>()).Show(50);
			PurchaseAndroid p = PurchaseAndroid.Instance;
			// Looks up private instance fields declared on the Purchase base class, so the test
			// can plant a nonce and capture the result code.
			Func<string, FieldInfo> f = n => typeof(Purchase).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance);
			f("nonce").SetValue(p, "n1");
			int got = -1;
			f("callback").SetValue(p, (Purchase.CallBackDelegate)(c => got = c));
			p.PurchaseComplete(state == null ? null : new GooglePurchase { purchaseState = state.Value }, "failed");
			Assert.Equal(code, got);
			// In every case the nonce is cleared to an empty string and the loading view is
			// hidden.
			Assert.Equal("", f("nonce").GetValue(p));
			Assert.False(Global.loading.gameObject.activeSelf);
		}
	}
}
