/*
 * One row of the prize screen, showing a collection's four items and their owned counts. It shows
 * the ability level unlocked by the collection. It also shows either a level-up marker or a max
 * marker. Taps on an item or on the trade button are passed to delegates that the parent list
 * assigns. BindInfo can be called again from outside to refresh the row after a trade or sale.
 */
using UnityEngine;

public class UICollectionItemVIew : UIBase
{
	/// <summary>
	/// The callback receives the tapped object and an id: an item id for item taps, the collection
	/// id for trade.
	/// </summary>
	public delegate void OnTapDelegate(GameObject target, int id);

	public CollectionVO vo;

	public GameObject item1Object;

	public GameObject item2Object;

	public GameObject item3Object;

	public GameObject item4Object;

	public GameObject tradeObject;

	public GameObject levelupObject;

	public GameObject maxObject;

	public UILabel levelLab;

	public UICollectionItemVIew.OnTapDelegate tapItem1Del;

	public UICollectionItemVIew.OnTapDelegate tapItem2Del;

	public UICollectionItemVIew.OnTapDelegate tapItem3Del;

	public UICollectionItemVIew.OnTapDelegate tapItem4Del;

	public UICollectionItemVIew.OnTapDelegate tapTradeDel;

	/// <summary>
	/// vo and all five tap delegates must be set before this runs, because the handlers invoke the
	/// delegates without a null check.
	/// </summary>
	public override void Init()
	{
		base.Init();
		base.AddButtonMessage(this.item1Object, "OnItem1Tap");
		base.AddButtonMessage(this.item2Object, "OnItem2Tap");
		base.AddButtonMessage(this.item3Object, "OnItem3Tap");
		base.AddButtonMessage(this.item4Object, "OnItem4Tap");
		base.AddButtonMessage(this.tradeObject.transform.FindChild("Trade").gameObject, "OnTradeTap");
		this.InitItem();
	}

	private void InitItem()
	{
		this.item1Object.GetComponentInChildren<UISprite>().spriteName = this.vo.Item1.ToString();
		this.item2Object.GetComponentInChildren<UISprite>().spriteName = this.vo.Item2.ToString();
		this.item3Object.GetComponentInChildren<UISprite>().spriteName = this.vo.Item3.ToString();
		this.item4Object.GetComponentInChildren<UISprite>().spriteName = this.vo.Item4.ToString();
		this.BindInfo();
	}

	private void OnItem1Tap()
	{
		// The item1 object is passed so that the tip view can later rewrite its count label after
		// a sale.
		this.tapItem1Del(this.item1Object, this.vo.Item1);
	}

	private void OnItem2Tap()
	{
		this.tapItem2Del(this.item2Object, this.vo.Item2);
	}

	private void OnItem3Tap()
	{
		this.tapItem3Del(this.item3Object, this.vo.Item3);
	}

	private void OnItem4Tap()
	{
		this.tapItem4Del(this.item4Object, this.vo.Item4);
	}

	private void OnTradeTap()
	{
		this.tapTradeDel(base.gameObject, this.vo.Id);
	}

	/// <summary>
	/// Each count comes from GetuserItemByItemId, the same lookup the tip view uses. The tip view
	/// edits the returned entry directly and removes it at zero.
	/// </summary>
	public void BindInfo()
	{
		this.item1Object.GetComponentInChildren<UILabel>().text = Global.UserData.GetuserItemByItemId(this.vo.Item1).count.ToString();
		this.item2Object.GetComponentInChildren<UILabel>().text = Global.UserData.GetuserItemByItemId(this.vo.Item2).count.ToString();
		this.item3Object.GetComponentInChildren<UILabel>().text = Global.UserData.GetuserItemByItemId(this.vo.Item3).count.ToString();
		this.item4Object.GetComponentInChildren<UILabel>().text = Global.UserData.GetuserItemByItemId(this.vo.Item4).count.ToString();
		UserAbility userAbility = Global.UserData.GetUserAbility(GameConfig.GetAbilityByCollection(this.vo.Id).Id);
        // A level of 0 shows no level text at all instead of "Lv.0".
        if (userAbility.lv > 0)
        {
            this.levelLab.text = "Lv." + userAbility.lv.ToString();
        }
        else
        {
            this.levelLab.text = string.Empty;
        }
        AbilityVO abilityByCollection = GameConfig.GetAbilityByCollection(this.vo.Id);
        UserAbility userAbility2 = Global.UserData.GetUserAbility(abilityByCollection.Id);
        // Level 9 is the cap; at or above it, only the max marker is shown.
        if (userAbility2.lv < 9)
        {
            int lv = userAbility2.lv + 1;
            // The cost of the next level is Set copies of each of the four items, read from the
            // level table for that next level.
            int set = GameConfig.GetCollectionLevelByCollectionIdAndLevel(this.vo.Id, lv).Set;
            int totalShortfall = 0;
            int shortfall = 0;
            // totalShortfall adds up only the shortfalls; with set 3 and counts 5, 1, 3, 0 it comes to
            // 0+2+0+3 = 5.
            shortfall = set - Global.UserData.GetuserItemByItemId(this.vo.Item1).count;
            totalShortfall += ((shortfall > 0) ? shortfall : 0);
            shortfall = set - Global.UserData.GetuserItemByItemId(this.vo.Item2).count;
            totalShortfall += ((shortfall > 0) ? shortfall : 0);
            shortfall = set - Global.UserData.GetuserItemByItemId(this.vo.Item3).count;
            totalShortfall += ((shortfall > 0) ? shortfall : 0);
            shortfall = set - Global.UserData.GetuserItemByItemId(this.vo.Item4).count;
            totalShortfall += ((shortfall > 0) ? shortfall : 0);
            // The level-up marker shows only when every item count reaches Set; any shortfall
            // hides it.
            if (totalShortfall > 0)
            {
                this.levelupObject.SetActive(false);
            }
            else
            {
                this.levelupObject.SetActive(true);
            }
            this.maxObject.SetActive(false);
            return;
        }
        this.levelupObject.SetActive(false);
        this.maxObject.SetActive(true);
    }
}
