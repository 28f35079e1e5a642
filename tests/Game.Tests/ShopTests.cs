/*
 * Drives the shop, the bundle offer, prize trading and selling, and the codex through scripted
 * clicks after boot. Each case starts from an optional save and reads the resulting labels, alerts
 * and sounds from the transcript. Menu and Shop open their screens and wait a second before the
 * next command.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Shop, bundle offer, prizes, codex.</summary>
	public class ShopTests
	{
		const string Menu = "click UI_UIMain/menuObject\nwait 1\n", Shop = "click UI_UIMain/shopObject\nwait 1\n";

		/// <summary>Runs the script after boot, from the given save (null: a new device).</summary>
		static string Play(Harness h, string save, string script)
		{
			// Without a save, the run starts as a new device.
			if (save != null) h.Save(save);
			return h.Play(Harness.Boot + script);
		}

		[Fact]
		public void ShopSellsCoinsAndBoostsForCashAndPacksThroughBilling()
		{
			using (var h = new Harness())
			{
				// Starts from 100 coins and 15 cash. The crystal pack goes through billing, then
				// one coin pack and a boost pack are bought for cash, the boost count set by the
				// slider.
				string o = Play(h, "{\"coin\":100,\"cash\":15}", Shop + "show content1Object\nclick content1Object/7000/Item\nwait 2\nshow UI_UIAlert/infoLab\n"
					+ "click UI_UIShop/cateCoinObject\nclick content2Object/7006/Item\nclick UI_UIShop/cateBoostObject\nclick content3Object/7014/Item\nslide buyTipObject/slider 0.5\n"
					+ "show buyTipObject\nclick buyTipObject/buyBtn\nshow cashLab\nshow UI_UIMain/userCoin\nclick UI_UIMain/powerupObject\nwait 1\nshow skillObject/8001\n");
				Assert.Contains("7005/Item/Number label=\"x 1000 Cash\"", o);
				Assert.Contains("[billing] purchase cash_10", o);
				// The billing purchase of cash_10 is expected to fail.
				Assert.Contains("infoLab label=\"Purchase Failed.\"", o);
				// Of the 15 cash, the 12 for six boosts and the coin pack leave 1, so the coin
				// pack costs 2 cash and adds 50 coins to 100.
				Assert.Contains("cashLab label=\"1\"", o);
				Assert.Contains("userCoin label=\"150\"", o);
				// The count label is followed two lines later by the price label: six boosts at
				// slider 0.5 cost 12.
				Assert.Matches("countLab label=\"6\"\n.*\n.*priceLab label=\"12\"", o);
				Assert.Contains("8001 label=\"6\"", o);
				// The purchase sound plays once for each cash purchase: the coin pack and the
				// boosts.
				Assert.Equal(2, Regex.Matches(o, "play 37_Purchase successful").Count);
			}
		}

		[Fact]
		public void BundleOfferOpensAfterFiveSecondsAndBuysThroughBilling()
		{
			using (var h = new Harness())
			{
				// With no save and no Harness.Boot, the offer is still inactive 3 s after the
				// cover click and is shown after 5 more.
				string o = h.Play("wait 1\nclick UI_UICover/backgroundObject\nwait 3\nshow UI_UIBundle\nwait 5\nshow UI_UIBundle\nclick UI_UIBundle/btnObject\nwait 2\nshow UI_UIAlert/infoLab\n");
				Assert.Contains("error: no active object UI_UIBundle", o);
				Assert.Contains("UI_UIBundle/btnObject", o);
				Assert.Contains("[billing] purchase bundle_1", o);
				Assert.Contains("label=\"Purchase Failed.\"", o);
			}
		}

		[Fact]
		public void PrizesTradeAFullSetAndSellAnItem()
		{
			using (var h = new Harness())
			{
				// Item 3000 is owned twice and items 3001 to 3004 once each, so a trade takes one
				// of each and leaves a single 3000.
				string o = Play(h, "{\"coin\":100,\"userItems\":[{\"itemId\":3000,\"count\":2},{\"itemId\":3001,\"count\":1},{\"itemId\":3002,\"count\":1},{\"itemId\":3003,\"count\":1},{\"itemId\":3004,\"count\":1}]}",
					Menu + "click UI_UIMenu/collectionObject\nwait 1\nshow UI_UICollectionItem/item1Object\nclick tradeObject/Trade\nwait 1\nclick tipObject/okObject\nwait 1\n"
					+ "show UI_UICollectionItem/levelLab\nclick UI_UICollectionItem/item1Object 2\nwait 1\nclick tipObject/okObject\nwait 1\nshow UI_UICollection\nshow UI_UIMain/userCoin\n");
				Assert.Contains("item1Object label=\"2\" sprite=3000", o);
				Assert.Contains("levelLab label=\"Lv.1\"", o);
				// After the trade, the first slot shows one 3000 and a later slot shows 3004 at
				// zero.
				Assert.Matches("item1Object label=\"1\" sprite=3000\n(.|\n)*item1Object label=\"0\" sprite=3004", o);
				// Selling the item adds 6 coins to the 100.
				Assert.Contains("userCoin label=\"106\"", o);
			}
		}

		[Fact]
		public void CodexListsMonstersAndUnlocksOneForCash()
		{
			using (var h = new Harness())
			{
				// A new device dismisses the bundle offer first. It can afford the 5-cash unlock
				// and is left with 0, and the unlocked monster then appears on the board.
				string o = Play(h, null, "click UI_UIBundle/closeObject\n" + Menu + "click UI_UIMenu/codeXObject\nwait 1\nshow UI_UICodeX\nclick UI_UICodeXItem/Unlock\nwait 1\n"
					+ "show UI_PopupCodeX/nameLab\nshow cashLab\nclick UI_UICodeX/closeObject\nwait 1\nclick UI_UIMenu/closeObject\nwait 5\nshow MonsterContainer\n");
				Assert.Contains("Name label=\"Slime\"", o);
				Assert.Contains("Name label=\"Level 2 to unlock!\"", o);
				Assert.Contains("Unlock/Label label=\"5\"", o);
				Assert.Contains("nameLab label=\"Bat\"", o);
				Assert.Contains("cashLab label=\"0\"", o);
				Assert.Contains("MonsterContainer/Monster_Monster_2", o);
			}
		}

		[Theory]
		[InlineData("cateCrystalObject", "content1Object/7005", "content2Object")]
		[InlineData("cateCoinObject", "content2Object/7012", "content3Object")]
		[InlineData("cateBoostObject", "content3Object/7022", "content1Object")]
		public void ShopTabShowsItsItemsOnly(string tab, string shown, string hidden)
		{
			using (var h = new Harness())
			{
				// Each tab must show its own content object. The hidden one rotates, so every
				// content object is checked absent once.
				string o = Play(h, null, Shop + "click UI_UIShop/" + tab + "\nshow UI_UIShop\n");
				Assert.Contains("UI_UIShop/" + shown, o);
				Assert.DoesNotContain("UI_UIShop/" + hidden, o);
			}
		}

		/// <summary>
		/// With 5 cash the boost 7019 is bought and leaves 0. The coin pack 7008 and the 5-cash
		/// codex unlock are both refused, and the cash stays untouched.
		/// </summary>
		[Theory]
		[InlineData(5, Shop + "click UI_UIShop/cateBoostObject\nclick content3Object/7019/Item\nclick buyTipObject/buyBtn\n", "Purchase Successful!", 0)]
		[InlineData(5, Shop + "click UI_UIShop/cateCoinObject\nclick content2Object/7008/Item\n", "Not enough cash, buy some more!", 5)]
		[InlineData(4, Menu + "click UI_UIMenu/codeXObject\nclick UI_UICodeXItem/Unlock\n", "Not enough cash!", 4)]
		public void CashIsTakenOnlyWhenThereIsEnough(int cash, string script, string alert, int left)
		{
			using (var h = new Harness())
			{
				string o = Play(h, "{\"cash\":" + cash + "}", script + "wait 1\nshow UI_UIAlert/infoLab\nshow cashLab\n");
				Assert.Contains("infoLab label=\"" + alert + "\"", o);
				Assert.Contains("cashLab label=\"" + left + "\"", o);
			}
		}

		[Theory]
		[InlineData(1, "label=\"Not enough cash.\"", "Lv.1")]
		[InlineData(2, "levelLab label=\"Lv.1\"", "Not enough cash.")]
		public void TradeNeedsEveryItemOrCashForTheMissingOne(int cash, string shown, string absent)
		{
			using (var h = new Harness())
			{
				// Only three of the five set items are owned. With 1 cash the trade is refused;
				// with 2 it goes through to Lv.1.
				string o = Play(h, "{\"cash\":" + cash + ",\"userItems\":[{\"itemId\":3000,\"count\":1},{\"itemId\":3001,\"count\":1},{\"itemId\":3002,\"count\":1}]}",
					Menu + "click UI_UIMenu/collectionObject\nwait 1\nclick tradeObject/Trade\nwait 1\nclick tipObject/okObject\nwait 1\nshow UI_UIAlert/infoLab\nshow UI_UICollectionItem/levelLab\n");
				Assert.Contains(shown, o);
				Assert.DoesNotContain(absent, o);
			}
		}

		[Fact]
		public void NoBundleOfferOnceBought()
		{
			using (var h = new Harness())
			{
				// A saved bought flag keeps the offer off screen; only the main screen is active.
				string o = Play(h, "{\"buyBundle\":1}", "wait 3\nshow Active\n");
				Assert.Contains("Active/UI_UIMain", o);
				Assert.DoesNotContain("UI_UIBundle", o);
			}
		}
	}
}
