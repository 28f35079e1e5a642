/*
 * Pop-up panel for the prize screen, with two modes chosen by type. In mode 1 the user sells one
 * copy of a single item for coins. In mode 2 the user raises the collection's ability by one
 * level, using items and paying cash for any that are missing. SetContent fills the panel for the
 * current mode, and Open shows it by sliding the body up. OnOkTap changes the user data and
 * refreshes the calling row through targetObject. It then redraws the panel and raises refresh and
 * save events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICollectionTipView : UIBase
{
    /// <summary>
    /// 1 shows the single-item content and 2 shows the upgrade content. SetContent handles no other
    /// value, so any other value leaves the panel as it was.
    /// </summary>
    public int type;

    public int itemId;

    public int collectionId;

    /// <summary>
    /// The row or item object that opened the panel. Its label or UICollectionItemVIew is refreshed
    /// after a change.
    /// </summary>
    public GameObject targetObject;

    public GameObject content1Object;

    public GameObject content2Object;

    public GameObject okObject;

    private string infoStr;

    private string info1Str;

    private string info2Str;

    private void Awake()
    {
        this.Init();
    }
    public override void Init()
    {
        base.Init();
        // The label templates are kept once, because SetContent writes over those labels on each
        // refresh.
        this.infoStr = this.content1Object.transform.FindChild("Info").GetComponent<UILabel>().text;
        this.info1Str = this.content2Object.transform.FindChild("Info1").GetComponent<UILabel>().text;
        this.info2Str = this.content2Object.transform.FindChild("Info2").GetComponent<UILabel>().text;
        base.AddButtonMessage(this.okObject, "OnOkTap");
    }
    public void Open()
    {
        this.SetContent();
        // The panel is filled before the slide starts, so the old content is never shown.
        this.MoveIn(this.bodyObject);
    }
    public override void MoveIn(GameObject target)
    {
        // Each call adds a new TweenPosition component; the body slides from 400 units below into
        // place over 0.3 seconds.
        TweenPosition tweenPosition = target.AddComponent<TweenPosition>();
        tweenPosition.from = new Vector3(0f, -400f, 0f);
        tweenPosition.to = new Vector3(0f, 0f, 0f);
        tweenPosition.duration = 0.3f;
        tweenPosition.onFinished += new UITweener.OnFinished(this.OnMoveInFinish);
    }
    public override void MoveOut(GameObject target)
    {
        TweenPosition tweenPosition = target.AddComponent<TweenPosition>();
        tweenPosition.to = new Vector3(0f, -400f, 0f);
        tweenPosition.from = new Vector3(0f, 0f, 0f);
        tweenPosition.duration = 0.3f;
        tweenPosition.onFinished += new UITweener.OnFinished(this.OnMoveOutFinish);
    }
    protected override void OnMoveOutFinish(UITweener tweener)
    {
        base.OnMoveOutFinish(tweener);
        // The panel object is deactivated when the slide-out ends; UICollectionVIew reactivates it
        // before the next Open.
        base.gameObject.SetActive(false);
    }
    public override void OnCloseTap()
    {
        this.MoveOut(this.bodyObject);
    }
    private void OnOkTap()
    {
        // The active content tells which mode the tap belongs to, rather than the type field.
        if (this.content1Object.activeSelf)
        {
            UserItemVO userItemVO = Global.UserData.GetuserItemByItemId(this.itemId);
            if (userItemVO.count > 0)
            {
                userItemVO.count--;
                // Each sale takes one copy and gives 6 coins.
                Global.UserData.coin += 6;
                this.targetObject.GetComponentInChildren<UILabel>().text = userItemVO.count.ToString();
                base.SendEvent("update_user_info");
            }
            else
            {
                GUIController.Instance.OnAlertOpen(Lang.Get("No Such Item"));
            }
            // An entry at zero is taken out of the user's item list, including after the "No Such
            // Item" alert.
            if (userItemVO.count <= 0)
            {
                Global.UserData.userItems.Remove(userItemVO);
            }
            return;
        }
        if (!this.content2Object.activeSelf)
        {
            return;
        }
        AbilityVO abilityByCollection = GameConfig.GetAbilityByCollection(this.collectionId);
        CollectionVO collectionById = GameConfig.GetCollectionById(this.collectionId);
        UserAbility userAbility = Global.UserData.GetUserAbility(abilityByCollection.Id);
        if (userAbility.lv >= 9)
        {
            return;
        }
        int lv = userAbility.lv + 1;
        int set = GameConfig.GetCollectionLevelByCollectionIdAndLevel(this.collectionId, lv).Set;
        // num becomes the cash price: 2 for each missing copy across the four items. With set 3
        // and counts 5, 1, 3, 0 it is 2×(0+2+0+3) = 10.
        int num = 0;
        int num2 = 0;
        int num3 = 2;
        num2 = set - Global.UserData.GetuserItemByItemId(collectionById.Item1).count;
        num += num3 * ((num2 > 0) ? num2 : 0);
        num2 = set - Global.UserData.GetuserItemByItemId(collectionById.Item2).count;
        num += num3 * ((num2 > 0) ? num2 : 0);
        num2 = set - Global.UserData.GetuserItemByItemId(collectionById.Item3).count;
        num += num3 * ((num2 > 0) ? num2 : 0);
        num2 = set - Global.UserData.GetuserItemByItemId(collectionById.Item4).count;
        num += num3 * ((num2 > 0) ? num2 : 0);
        if (Global.UserData.cash >= num)
        {
            // An ability at level 0 is added to userAbilities before its first level-up, so it is
            // stored from then on.
            if (userAbility.lv == 0)
            {
                Global.UserData.userAbilities.Add(userAbility);
            }
            userAbility.lv++;
            UserItemVO userItemVO2 = Global.UserData.GetuserItemByItemId(collectionById.Item1);
            // Each item gives up Set copies; an entry holding Set or fewer is removed, and missing
            // copies are covered by the cash price.
            if (userItemVO2.count <= set)
            {
                Global.UserData.userItems.Remove(userItemVO2);
            }
            else
            {
                userItemVO2.count -= set;
            }
            UserItemVO userItemVO3 = Global.UserData.GetuserItemByItemId(collectionById.Item2);
            if (userItemVO3.count <= set)
            {
                Global.UserData.userItems.Remove(userItemVO3);
            }
            else
            {
                userItemVO3.count -= set;
            }
            UserItemVO userItemVO4 = Global.UserData.GetuserItemByItemId(collectionById.Item3);
            if (userItemVO4.count <= set)
            {
                Global.UserData.userItems.Remove(userItemVO4);
            }
            else
            {
                userItemVO4.count -= set;
            }
            UserItemVO userItemVO5 = Global.UserData.GetuserItemByItemId(collectionById.Item4);
            if (userItemVO5.count <= set)
            {
                Global.UserData.userItems.Remove(userItemVO5);
            }
            else
            {
                userItemVO5.count -= set;
            }
            // Cash is charged, and the purchase reported, only when copies were missing.
            if (num > 0)
            {
                global::Global.UserData.cash -= num;
                GameAPI.BuyItemByCash(3, 1, num, abilityByCollection.Id);
            }
            // The row is refreshed first, then the panel itself, which now shows the next level or
            // the max state.
            this.targetObject.GetComponent<UICollectionItemVIew>().BindInfo();
            this.SetContent();
            base.SendEvent("ability_levelup", userAbility.abilityId);
            base.SendEvent("update_user_info");
            base.SendEvent("save_user_data");
            UnityFactory.Audio("36_levelup ability");
            return;
        }
        global::GUIController.Instance.OnAlertOpen("Not enough cash.");
    }
    public void SetContent()
    {
        switch (this.type)
        {
            case 1:
                this.content1Object.SetActive(true);
                this.content2Object.SetActive(false);
                this.content1Object.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = this.itemId.ToString();
                UILabel infoLab = this.content1Object.transform.FindChild("Info").GetComponent<UILabel>();
                infoLab.text = this.infoStr.Replace("%name%", GameConfig.GetItemById(this.itemId).Name);
                return;

            case 2:
                this.content1Object.SetActive(false);
                this.content2Object.SetActive(true);
                {
                    AbilityVO ability = GameConfig.GetAbilityByCollection(this.collectionId);
                    CollectionVO collection = GameConfig.GetCollectionById(this.collectionId);
                    UserAbility userAbility = Global.UserData.GetUserAbility(ability.Id);
                    UILabel info1Lab = this.content2Object.transform.FindChild("Info1").GetComponent<UILabel>();
                    UILabel info2Lab = this.content2Object.transform.FindChild("Info2").GetComponent<UILabel>();
                    UISlider progressSlider = this.content2Object.transform.FindChild("Progress").GetComponent<UISlider>();
                    UILabel tipsLab = this.content2Object.transform.FindChild("tips").GetComponent<UILabel>();
                    // The slider shows the level out of 9; for example, level 3 gives about 0.33.
                    progressSlider.sliderValue = (float)userAbility.lv / 9f;
                    UILabel descLab = this.content2Object.transform.FindChild("Info").GetComponent<UILabel>();
                    descLab.text = ability.Desc;
                    // At level 9 the OK button is hidden, so OnOkTap cannot run for a maxed
                    // collection through this panel.
                    if (userAbility.lv == 9)
                    {
                        this.okObject.SetActive(false);
                        info1Lab.text = "Max";
                        info2Lab.text = string.Empty;
                        tipsLab.text = string.Empty;
                        return;
                    }
                    this.okObject.SetActive(true);
                    int lv = userAbility.lv + 1;
                    int set = GameConfig.GetCollectionLevelByCollectionIdAndLevel(this.collectionId, lv).Set;
                    // The price is worked out the same way as in OnOkTap, so the cash shown
                    // matches what the tap charges.
                    int price = 0;
                    int missing = 0;
                    int cashPerItem = 2;
                    missing = set - Global.UserData.GetuserItemByItemId(collection.Item1).count;
                    price += cashPerItem * ((missing > 0) ? missing : 0);
                    missing = set - Global.UserData.GetuserItemByItemId(collection.Item2).count;
                    price += cashPerItem * ((missing > 0) ? missing : 0);
                    missing = set - Global.UserData.GetuserItemByItemId(collection.Item3).count;
                    price += cashPerItem * ((missing > 0) ? missing : 0);
                    missing = set - Global.UserData.GetuserItemByItemId(collection.Item4).count;
                    price += cashPerItem * ((missing > 0) ? missing : 0);
                    info1Lab.text = this.info1Str.Replace("%old%", userAbility.lv.ToString()).Replace("%new%", (userAbility.lv + 1).ToString());
                    // When every item is already held in full, the price line is left blank
                    // instead of showing 0.
                    if (price > 0)
                    {
                        info2Lab.text = this.info2Str.Replace("%num%", price.ToString());
                    }
                    else
                    {
                        info2Lab.text = string.Empty;
                    }
                    tipsLab.text = "Need [6CA6CD]" + (userAbility.lv + 1) + "[-] of each Laptop to upgrade";
                    return;
                }
        }
    }
}
