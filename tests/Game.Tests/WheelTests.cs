/*
 * Exercises the slot, jackpot and fortune wheels, power-ups, the welcome-back screen and coin
 * refill. Each case saves a user with the bundle offer already bought, so the offer does not get
 * in the way. Where a result must be fixed, Force writes edited copies of the config tables into
 * the data folder and stops the server. Count then tallies objects in the transcript's dumps by
 * the last segment of their path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>Slot, jackpot and fortune wheels, power-ups, welcome back, coin refill.</summary>
	public class WheelTests
	{
		static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		/// <summary>The save (3DES, as the game writes it): these fields over a new user's.</summary>
		static void Save(Harness h, string fields) =>
			h.Save("{\"buyBundle\":1," + fields + "}");

		/// <summary>Server down: the game plays on its cached tables, here with field 1 on row id, 0 elsewhere.</summary>
		static void Force(Harness h, string table, string field, int id, string drops = null)
		{
			string dir = Path.Combine(h.Data, "Config");
			Directory.CreateDirectory(dir);
			// Copies only files not already there, so a second Force keeps the table edited by the
			// first, as the jackpot case needs.
			foreach (string f in Directory.GetFiles(Path.Combine(Harness.Root, "config")))
				if (!File.Exists(Path.Combine(dir, Path.GetFileName(f)))) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
			JsonArray rows = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, table + ".json"))).AsArray();
			foreach (JsonNode r in rows) r[field] = (int)r["Id"] == id ? 1 : 0;
			// Reads row id at index id - 1, so the table's ids must run 1, 2, 3 in array order.
			if (drops != null) rows[id - 1]["DropList"] = drops;
			File.WriteAllText(Path.Combine(dir, table + ".json"), rows.ToJsonString());
			h.Server.Stop();
		}

		/// <summary>
		/// Counts lines that contain name with no slash after it, so container_coin/Coin_Coin
		/// counts once and container_coin/Coin_Coin/x does not.
		/// </summary>
		static int Count(string o, string name) =>
			o.Split('\n').Count(l => l.Contains(name) && l.IndexOf('/', l.IndexOf(name) + name.Length) < 0);

		[Fact]
		public void ThreeEqualSymbolsPayTheSlotTablesDrop()
		{
			using (var h = new Harness())
			{
				Save(h, "\"leftSlotTimes\":1");
				Force(h, "slot", "Percentage", 4); // drops "1000,25,1"
				string o = h.Play(Harness.Boot + "wait 5\nshow Model_Scene\nshow container_coin\n");
				for (int i = 1; i <= 3; i++) Assert.Contains("Model_Scene/slot" + i + "/1 sprite=4", o);
				// Every one of the three reels shows symbol 4, and 50 coin objects sit directly
				// under the coin container.
				Assert.Equal(25 + 25, Count(o, "container_coin/Coin_Coin"));
			}
		}

		[Theory]
		[InlineData(100, "3")]
		[InlineData(99, "0")]
		public void TripleSevenWithTheFullBarSpinsTheJackpotWheel(int fullPoints, string arrows)
		{
			using (var h = new Harness())
			{
				// A full bar of 100 points yields 3 arrows from the jackpot row, and 99 points
				// yields none, though the slot still drops 4 items.
				Save(h, "\"leftSlotTimes\":1,\"fullPoints\":" + fullPoints);
				Force(h, "slot", "Percentage", 1);
				Force(h, "jackpot", "Rate", 8); // "3 Unlimited Arrows"
				string o = h.Play(Harness.Boot + "wait 5\nshow container_item\nclick UI_UIJackpot/spinObject\nwait 15\n"
					+ "click UI_UIMain/powerupObject\nwait 1\nshow UI_UIPowerup/skillObject/8008\n");
				Assert.Equal(4, Count(o, "container_item/Item_"));
				Assert.Contains("skillObject/8008 label=\"" + arrows + "\"", o);
			}
		}

		[Fact]
		public void FortuneWheelIsFreeOnANewDayThenCostsCash()
		{
			using (var h = new Harness())
			{
				// The last bonus was on the local date a day ago, so today's first spin is free.
				Save(h, "\"coin\":100,\"cash\":5,\"continuousBonusTimes\":3,\"lastBonusDay\":" + DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
				string spin = "click UI_UIDailyFortune/spinObject\nwait 10\n";
				// Spinning twice: the first spin is free and the second needs a single cash
				// purchase at the server.
				string o = h.Play(Harness.Boot + "click UI_UIMain/freeSpinObject\nwait 1\nshow UI_UIDailyFortune/freeObject\n" + spin + spin + "show UI_UIDailyFortune/infoLab\n");
				Assert.Contains("Active/UI_UIDailyFortune/freeObject", o);
				Assert.Contains("Top Prize in\u00A04\u00A0spins", o);
				Assert.Single(h.Server.CashPurchases);
				JsonNode u = JsonNode.Parse(h.Saved());
				// Any rise in coins, any cash or any item counts as a prize.
				Assert.True((int)u["coin"] > 100 || (int)u["cash"] > 0 || u["userItems"].AsArray().Count > 0, "no prize");
			}
		}

		[Fact]
		public void PowerupUseTakesOneAndCountsDownOnTheHud()
		{
			using (var h = new Harness())
			{
				// One coin on the board, under screen point (439, 719) of the camera above it.
				Save(h, "\"userItems\":[{\"itemId\":8008,\"count\":2},{\"itemId\":8000,\"count\":1}],\"userPusherCoins\":[{\"p_x\":1,\"p_z\":-3}]");
				// The save holds two of item 8008 and one of item 8000. The spider path opens the
				// power-up screen and uses item 8000.
				string open = "click UI_UIMain/powerupObject\nwait 1\nshow UI_UIPowerup/skillObject\n", spider = open + "click UI_UIPowerup/skillObject/8000\nwait 1\n";
				string o = h.Play(Harness.Boot + open + "click UI_UIPowerup/skillObject/8008\nwait 2\nshow UI_UIMain\n" + spider
					+ "tap 439 719\nwait 4\nshow Model_Claw\nwait 4\nshow\ntap 360 300\nwait 0.1\nshow Prefab_Bullet_bullet_1\n" + spider + "show UI_UIShop\n");
				Assert.Contains("skillObject/8008 label=\"2\"", o);
				Assert.Contains("UI_UIUsingPowerup/icon sprite=8008", o);
				// The HUD countdown for the item in use must read between 00:50 and 00:59.
				Assert.Matches("UI_UIUsingPowerup/time label=\"00:5[0-9]\"", o);
				Assert.Contains("skillObject/8008 label=\"1\"", o);
				Assert.Matches("Model_Claw/Coin_Coin\n(.|\n)*\nCoin_Coin\n(.|\n)*> show Prefab_Bullet_bullet_1\nPrefab_Bullet_bullet_1\n", o);
				Assert.Contains("UI_UIShop/content3Object", o);
			}
		}

		[Fact]
		public void WelcomeBackOfflineCoinsRefillAndFreeCoinsForRating()
		{
			using (var h = new Harness())
			{
				// The last coin was added 400 s ago, and the welcome screen reports 1 coin for
				// that time.
				Save(h, "\"loginTimes\":1,\"coin\":0,\"lastAddCoinTime\":" + (Now - 400));
				string o = h.Play(Harness.Boot + "show UI_UIWelcome/info1\nclick UI_UIWelcome/closeObject\nwait 1\ntap 360 300\nwait 1\ntap 360 300\nwait 1\n"
					+ "show UI_UIOutOfCoin/countdown\nshow UI_UIMain/countdownLab\nclick UI_UIOutOfCoin/freeObject\nclick UI_UIConfirm/okObject\nwait 6\nshow UI_UIAlert/infoLab\nshow UI_UIMain/userCoin\nwait 40\nshow UI_UIMain/userCoin\n");
				Assert.Contains("You got 1 coins while you were away!", o);
				// The refill countdown must read 30 to 49 seconds on both the out-of-coin screen
				// and the HUD.
				Assert.Matches("countdown label=\"00:[34][0-9]\"", o);
				Assert.Matches("countdownLab label=\"[34][0-9]\"", o);
				Assert.Contains("You got 50 free coins!", o);
				Assert.Contains("userCoin label=\"50\"", o);
				// Confirming the rating gives 50 coins, and one more arrives within the 40 s wait.
				Assert.Contains("userCoin label=\"51\"", o);
			}
		}

		[Theory]
		[InlineData("1000,5,0.5|1000,10,0.5", 4)]
		[InlineData("1000,5,0|1000,10,0", 0)]
		public void SlotDropWeights_EachRollTakesTheEntryItFallsIn(string drops, int paid)
		{
			using (var h = new Harness())
			{
				// Four spins on slot row 2 with the given drops. With weights of 0.5 each roll
				// pays one entry, 4 in all; with weights of 0 none pays.
				Save(h, "\"leftSlotTimes\":4");
				Force(h, "slot", "Percentage", 2, drops);
				string o = h.Play(Harness.Boot + "wait 20\n");
				Assert.Equal(paid, Count(o, "play 26_5-coins") + Count(o, "play 27_10-coins"));
			}
		}

		[Theory]
		[InlineData(10, 100000, "11", "while you were away")] // clock moved back: the refill restarts from now
		[InlineData(80, -40, "80", "more coins than the Coin Regeneration Limit")]
		[InlineData(70, -36000, "80", "You got 50 coins")] // topped up only to the limit
		[InlineData(0, -36000, "51", "You got 50 coins")] // offline coins capped, then one per 45 s
		public void CoinRefill_OneCoinPerIntervalUnderTheLimit(int coin, int lastAdd, string hud, string welcome)
		{
			using (var h = new Harness())
			{
				Save(h, "\"loginTimes\":1,\"coin\":" + coin + ",\"lastAddCoinTime\":" + (Now + lastAdd));
				// The 47 s wait is just over one 45 s refill interval, so one coin can arrive
				// while under the limit.
				string o = h.Play(Harness.Boot + "show UI_UIWelcome/info1\nclick UI_UIWelcome/closeObject\nwait 47\nshow UI_UIMain/userCoin\n");
				Assert.Contains(welcome, o);
				Assert.Contains("userCoin label=\"" + hud + "\"", o);
			}
		}
	}
}
