/*
 * Tests of the menu screens, run through the Player. Each test writes a save with Save, which puts
 * loginTimes 0 ahead of the given fields. It then runs Play, which boots and closes the bundle
 * offer, and checks the printed labels or the completeCheckList string in the decrypted save. Coin
 * moves a coin onto a spot that counts as won, and the Settings test confirms this: 50 coins
 * become 51. The threshold theory traces how a saved count plus one action decides which checks
 * get recorded.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Checklist, notices, settings, help and statistics.</summary>
	public class MenuTests
	{
		const string Play = Harness.Boot + "click UI_UIBundle/closeObject\nwait 1\n";
		/// <summary>
		/// Moving the coin to (0, -1, -6) wins it. The Statistics test also moves it to (5, -1, 0),
		/// which counts as lost.
		/// </summary>
		const string Coin = "move container_coin/Coin_Coin 0 -1 -6\n";
		/// <summary>
		/// Spins the daily fortune once for free, then closes both screens with Escape.
		/// </summary>
		const string Spin = "click UI_UIMain/freeSpinObject\nwait 1\nclick UI_UIDailyFortune/spinObject\nwait 1\nkey Escape\nwait 1\nkey Escape\n";

		/// <summary>Writes the encrypted save the game reads at start (fields not given keep a new user's values).</summary>
		static void Save(Harness h, string fields)
		{
			h.Save("{\"loginTimes\":0," + fields + "}");
		}

		[Fact]
		public void Checklist_RecordsCheckAndShowsNextOpenOne()
		{
			using (var h = new Harness())
			{
				// earnCoins 10 plus the coin won gives 11, which is more than 10. The "10 coins"
				// check completes and its notice shows, and the list then shows only the checks
				// that are still open.
				Save(h, "\"earnCoins\":10");
				string o = h.Play(Play + Coin + "wait 2\nshow UI_UINotifyCheck/infoLab\nwait 3\nclick UI_UIMain/menuObject\nwait 1\nclick UI_UIMenu/cheekObject\nwait 1\nshow UI_UICheck/scrollListObject\n");
				Assert.Contains("infoLab label=\"Win more than 10 coins\"", o);
				Assert.Contains("UI_UICheckItem label=\"Win more than 50 coins\"", o);
				Assert.Contains("UI_UICheckItem label=\"Unlock the Skeleton\"", o);
				Assert.DoesNotContain("UI_UICheckItem label=\"Win more than 10 coins\"", o);
			}
		}

		[Fact]
		public void Notices_ShowOneAtATime()
		{
			using (var h = new Harness())
			{
				Save(h, "\"earnCoins\":50,\"userPusherItems\":[{\"id\":3000,\"p_x\":0,\"p_y\":1,\"p_z\":-3,\"r_x\":0,\"r_y\":0,\"r_z\":0}]");
				string step = "wait 1\nshow UI_UINotifyCheck/infoLab\nshow UI_UIItemGet/infoLab\n";
				// The coin and the Ruby item are both pushed in, so three notices are due. The
				// step is repeated ten times so that each notice gets its own second.
				string o = h.Play(Play + Coin + "move container_item/Item_3000 0 -1 -6\n" + string.Concat(Enumerable.Repeat(step, 10)));
				var shown = Regex.Matches(o, "infoLab label=\"([^\"]+)\"").Select(m => m.Groups[1].Value).Distinct();
				Assert.Equal(new[] { "Win more than 10 coins", "Win more than 50 coins", "Ruby collected." }, shown);
				// Between two "> wait 1" echoes at most one infoLab may be printed, which means
				// the notices never share a second.
				foreach (string s in o.Split("> wait 1"))
					Assert.True(Regex.Matches(s, "infoLab label").Count <= 1, s);
			}
		}

		[Fact]
		public void Settings_SwitchMusicAndSoundOff()
		{
			using (var h = new Harness())
			{
				string o = h.Play(Play + "click UI_UIMain/menuObject\nwait 1\nclick UI_UIMenu/setObject\nwait 1\nclick UI_UISet/musicSetObject\nclick UI_UISet/soundSetObject\nwait 1\nshow UI_UISet\nkey Escape\nwait 1\nkey Escape\nwait 1\n" + Coin + "wait 1\nshow UI_UIMain/userCoin\nwait 60\n");
				string after = o.Substring(o.IndexOf("> click UI_UISet/musicSetObject"));
				// Turning music off must stop the background track at once, before any other
				// output.
				Assert.StartsWith("> click UI_UISet/musicSetObject\n[audio] stop 0726-BGM_music_01", after);
				Assert.Contains("musicSetObject/Off", after);
				Assert.Contains("soundSetObject/Off", after);
				// A coin is still counted (50 to 51) while sound is off, and nothing is played
				// during the next 60 s.
				Assert.Contains("userCoin label=\"51\"", after);
				Assert.DoesNotContain("[audio] play", after);
				string save = h.Saved();
				Assert.Contains("\"openMainMusic\":false", save);
				Assert.Contains("\"openSoundEffect\":false", save);
			}
		}

		[Fact]
		public void Help_OneRowPerEntry()
		{
			using (var h = new Harness())
			{
				string o = h.Play(Play + "click UI_UIMain/menuObject\nwait 1\nclick UI_UIMenu/helpObject\nwait 1\nshow UI_UIHelp\n");
				// Counts the "Id" keys in help.json to get the number of entries the screen should
				// list.
				int entries = Regex.Matches(File.ReadAllText(Path.Combine(Harness.Root, "config/help.json")), "\"Id\"").Count;
				Assert.Equal(entries, Regex.Matches(o, "UI_UIHelpItem/Info label=").Count);
				Assert.Contains("Info label=\"Tap the lower half of the screen to shoot. Each arrow costs one coin.\"", o);
			}
		}

		[Fact]
		public void Statistics_OpenOnFifthTap()
		{
			using (var h = new Harness())
			{
				string tap = "click UI_UIMenu/debugObject\n";
				// Four taps leave the statistics screen closed, so the first show reports no
				// active object. The fifth tap opens it with the one coin won and the one coin
				// lost.
				string o = h.Play(Play + Coin + "move container_coin/Coin_Coin 5 -1 0\nwait 1\nclick UI_UIMain/menuObject\nwait 1\n" + tap + tap + tap + tap + "wait 1\nshow UI_UIDebug\n" + tap + "wait 1\nshow UI_UIDebug\n");
				Assert.Contains("error: no active object UI_UIDebug", o);
				Assert.Contains("label=\"Win Coins : 1\"", o);
				Assert.Contains("label=\"Lost Coins : 1\"", o);
			}
		}

		/// <summary>Coin checks need more than the threshold, spin and streak checks reach it; a recorded check stays once.</summary>
		[Theory]
		[InlineData("\"earnCoins\":9", Coin, "")]
		[InlineData("\"earnCoins\":10,\"completeCheckList\":\"1\"", Coin, "1")]
		[InlineData("\"earnCoins\":100", Coin, "1,2,3")]
		[InlineData("\"completeFortuneSpins\":1", Spin, "")]
		[InlineData("\"completeFortuneSpins\":2", Spin, "67")]
		[InlineData("\"continuousLoginDay\":5", "", "53,54")]
		public void Checklist_Thresholds(string fields, string action, string recorded)
		{
			using (var h = new Harness())
			{
				Save(h, fields);
				h.Play(Play + action + "wait 60\n");
				// Worked cases: saved earnCoins 9 plus one coin is 10, which is not more than 10,
				// so nothing is recorded. 100 plus one passes three coin checks, giving "1,2,3".
				// An already recorded "1" stays listed once. Saved spins of 1 plus one spin record
				// nothing, while 2 plus one record 67. A streak of 5 records 53 and 54 with no
				// action.
				Assert.Contains("\"completeCheckList\":\"" + recorded + "\"", h.Saved());
			}
		}
	}
}
