/*
 * Gameplay tests, run through the Player. Each plays Start, which boots and closes the bundle
 * offer, sometimes from a save that Saved writes, and checks the printed scene tree, the decrypted
 * save or the server's records. Last keeps only the output of the final "> show" command, so
 * assertions look at the end state. Coins counts the direct children of container_coin in that
 * part. The theories trace shot range, XP carried over on level-up, and the free boss fights per
 * day before cash is charged.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Shoot, hit, pusher, boss, back key; then the rules they rest on.</summary>
	public class PlayTests
	{
		const string Start = Harness.Boot + "click UI_UIBundle/closeObject\nwait 1\n";
		/// <summary>
		/// Starts a free boss fight from the main screen, prints the warning icon, then lets 14 s
		/// pass before the steps that follow.
		/// </summary>
		const string Boss = "click UI_UIMain/freeBossObject\nwait 1\nclick UI_UIConfirm/okObject\nwait 1\nshow UI_UIBossWarning/iconObject\nwait 14\n";

		/// <summary>A device whose save holds these fields (defaults for the rest).</summary>
		static Harness Saved(string f)
		{
			var h = new Harness();
			h.Save("{" + f + "}");
			return h;
		}

		/// <summary>
		/// Throws if the output has no "&gt; show" echo, because LastIndexOf then gives -1.
		/// </summary>
		static string Last(string o) { return o.Substring(o.LastIndexOf("> show")); }

		/// <summary>
		/// A line must be exactly container_coin/name, so only direct children are counted and
		/// deeper parts of a coin are not.
		/// </summary>
		static int Coins(string o) { return Regex.Matches(Last(o), @"\ncontainer_coin/[^/\n]+\n").Count; }

		[Fact]
		public void Shoot()
		{
			using (var h = new Harness())
			{
				string o = h.Play(Start + "tap 360 300\nwait 0.1\nshow Prefab_Bullet_bullet_1\nshow UI_UIMain\nwait 4\nshow UI_UIMain\n"
					+ "trigger Prefab_Bullet_bullet_1 dropPanel\nkey Escape\nwait 1\nclick UI_UIConfirmExit/okObject\nwait 1\n");
				// The tap fires a bullet and costs a coin (50 to 49). Clip slot 4 is hidden while
				// it reloads, and after 4 s nothing is hidden.
				Assert.Matches("\nPrefab_Bullet_bullet_1\n(.|\n)*userCoin label=\"49\"", o);
				Assert.Contains("clipObject/4 hidden", o);
				Assert.DoesNotContain("hidden", Last(o));
				// A bullet that reaches dropPanel is saved as a miss.
				Assert.Contains("\"currentMissBullet\":1,\"totalMissBullet\":1", h.Saved());
			}
		}

		[Fact]
		public void HitAndKill()
		{
			using (var h = Saved("\"unlockMonsters\":\"2\""))
			{
				string hit = "tap 360 300\nwait 0.1\ntrigger MonsterContainer/Monster_Monster_2 Prefab_Bullet_bullet_1\n";
				string o = h.Play(Start + hit + "show MonsterContainer\nshow container_coin\n" + hit + "wait 1.5\nshow container_coin\n");
				// One hit halves the blood bar, so the second hit kills the monster. Coins go from
				// 26 after the first hit to 32 after the kill.
				Assert.Contains("Monster_Monster_2/Effect_BloodBar value=0.5", o);
				Assert.Equal(26, Coins(o.Remove(o.LastIndexOf("> show"))));
				Assert.Equal(32, Coins(o));
			}
		}

		[Fact]
		public void CoinPusherAndLevelUp()
		{
			using (var h = Saved("\"xp\":9"))
			{
				string o = h.Play(Start + "move container_coin/Coin_Coin 0 -1 -6\nwait 0.5\nmove container_coin/Coin_Coin 2 -1 -3\nwait 0.5\nshow UI_UIMain/userLevel\nshow UI_UILevelup/coinLab\n"
					+ "click UI_UILevelup/closeObject\nwait 6\nshow container_item\nshow UI_UIMain/usingPowerupObject\nwait 20\n");
				// With xp 9, the coin won raises the level to 2, and the level-up screen shows 14.
				// After closing it, Item_3000 appears and powerup icon 8003 is shown.
				Assert.Matches("userLevel label=\"2\"(.|\n)*coinLab label=\"14\"(.|\n)*Item_3000(.|\n)*icon sprite=8003", o);
				var u = h.Server.Users.Values.Single();
				// On the server: monster 2 is unlocked, the coin moved to (2, -1, -3) is counted
				// as lost, and the coin total is 51.
				Assert.Equal("1,2 1 51", u["unlockMonsters"] + " " + u["loseCoins"] + " " + u["coin"]);
			}
		}

		[Fact]
		public void BossFightKillPays()
		{
			using (var h = Saved("\"level\":5,\"userPowerups\":{\"attackBoost\":600,\"unlimitedArrows\":600}"))
			{
				// Thirty hits with attackBoost and unlimitedArrows active.
				string hits = string.Concat(Enumerable.Repeat("tap 360 300\nwait 0.1\ntrigger Monster_monster_100 Prefab_Bullet_bullet_1\n", 30));
				string o = h.Play(Start + Boss + "show UI_UIMain/bossTimeObject\n" + hits + "wait 3\nshow\n");
				Assert.Contains("iconObject sprite=100", o);
				// Right after the fight begins the boss timer reads 54.
				Assert.Contains("bossTimeObject/timeLab label=\"54\"", o);
				Assert.Contains("container_item/Item_3035", Last(o));
				Assert.Equal(3, Regex.Matches(Last(o), "Item_1001").Count);
			}
		}

		[Fact]
		public void BackKey()
		{
			using (var h = new Harness())
			{
				string o = h.Play(Start + "key Escape\nwait 1\nshow UI_UIConfirmExit/infoLab\nkey Escape\nwait 1\n"
					+ "click UI_UIMain/menuObject\nwait 1\nkey Escape\nwait 1\ntap 360 300\nwait 0.5\nshow\n");
				Assert.Contains("label=\"Are you sure you want to quit the game?\"", o);
				Assert.DoesNotMatch("Active/UI_UI(Menu|ConfirmExit)", Last(o));
				// Both Escape presses close their dialog, so a later tap still shoots (50 to 49).
				Assert.Contains("userCoin label=\"49\"", Last(o));
			}
		}

		[Theory]
		[InlineData(360, 700, "50")]
		[InlineData(100, 500, "50")]
		[InlineData(100, 400, "49")]
		public void ShotRange(int x, int y, string coins)
		{
			// A tap at y 700, or at (100, 500), fires nothing and leaves 50 coins. A tap at (100,
			// 400) fires and costs one.
			using (var h = new Harness())
				Assert.Contains("userCoin label=\"" + coins + "\"", h.Play(Start + "tap " + x + " " + y + "\nwait 0.5\nshow UI_UIMain/userCoin\n"));
		}

		[Fact]
		public void NoCoinsOpensOutOfCoinOnce()
		{
			using (var h = Saved("\"coin\":0"))
			{
				// With 0 coins a tap opens the out-of-coin screen. After it is closed with Escape,
				// a second tap does not open it again.
				string o = h.Play(Start + "tap 360 300\nwait 1\nshow UI_UIOutOfCoin\nkey Escape\nwait 1\ntap 360 300\nwait 1\nshow\n");
				Assert.Contains("UI_UIOutOfCoin/countdown", o);
				Assert.DoesNotContain("Active/UI_UIOutOfCoin", Last(o));
			}
		}

		[Theory]
		[InlineData(1, 15, "0.29")]
		[InlineData(1, 40, "1")]
		[InlineData(100, 10850, "0")]
		public void LevelUpCarriesXpOverOneLevelACoin(int level, int xp, string bar)
		{
			using (var h = Saved("\"level\":" + level + ",\"xp\":" + xp))
			{
				string o = h.Play(Start + "move container_coin/Coin_Coin 0 -1 -6\nwait 0.5\nshow UI_UIMain\n");
				Assert.Contains("userLevel label=\"" + (level + 1) + "\"", o);
				// Each coin raises the level by at most one. Level 1 with xp 15 becomes level 2
				// with the bar at 0.29, xp 40 leaves the bar full at 1, and level 100 with xp
				// 10850 becomes level 101 with the bar at 0.
				Assert.Contains("userExp value=" + bar + "\n", o);
			}
		}

		[Theory]
		[InlineData(-1, 2, 0, "the Cheapstake!?", "iconObject sprite=100")]
		[InlineData(0, 1, 0, "the Cheapstake!?", "iconObject sprite=100")]
		[InlineData(0, 2, 5, "with 5 Cash!?", "iconObject sprite=100")]
		[InlineData(0, 2, 4, "with 5 Cash!?", "label=\"Not enough cash!\"")]
		public void FreeBossFightsPerDayThenCash(int day, int times, int cash, string ask, string then)
		{
			DateTime d = DateTime.Now.AddDays(day);
			// freeFightBossDay is written as year*10000 + month*100 + day. With day -1 (yesterday)
			// and 2 fights used, or today with 1 used, the fight is free. Today with 2 used it
			// asks for 5 cash: 5 cash start the boss and send one cash purchase to the server,
			// while 4 cash give "Not enough cash!".
			using (var h = Saved("\"level\":5,\"cash\":" + cash + ",\"freeFightBossDay\":" + (d.Year * 10000 + d.Month * 100 + d.Day) + ",\"freeFightBossTimes\":" + times))
			{
				string o = h.Play(Start + "click UI_UIMain/menuObject\nwait 1\nclick UI_UIMenu/bossFightObject/Button\nwait 1\nshow UI_UIConfirm/infoLab\n"
					+ "click UI_UIConfirm/okObject\nwait 1\nshow\n");
				Assert.Contains(ask + "\"", o);
				Assert.Contains(then, Last(o));
				Assert.Equal(cash == 5 ? 1 : 0, h.Server.CashPurchases.Count);
			}
		}

		[Fact]
		public void BossLeavesOnTimeOut()
		{
			using (var h = Saved("\"level\":5"))
			{
				string o = h.Play(Start + Boss + "wait 75\nshow\n");
				Assert.DoesNotContain("Monster_monster_100", Last(o));
				Assert.DoesNotContain("bossTimeObject", Last(o));
				// After 75 s without a kill the boss and its timer are gone and regular monster 1
				// is back.
				Assert.Contains("MonsterContainer/Monster_Monster_1", Last(o));
			}
		}
	}
}
