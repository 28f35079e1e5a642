/*
 * Shows the menu panel, which opens other views through GUIController and mirrors the HUD's
 * free-spin and boss-fight state with "Free" and "Pay" child variants. Awake runs Init, which
 * wires the buttons and caches those children. Open refreshes them through UpdateData, resets the
 * debug tap counter and slides the panel in. Boss fights follow the same daily free-fight rules
 * and 5-cash charge as UIMainView, using the shared Global.UserData counters.
 */
using UnityEngine;

public class UIMenuView : UIBase {
    public GameObject shopObject;
    public GameObject collectionObject;
    public GameObject codeXObject;
    public GameObject cheekObject;
    public GameObject setObject;
    public GameObject helpObject;
    public GameObject debugObject;
    public GameObject fortuneObject;
    public GameObject bossFightObject;
	
	/// <summary>
	/// These four are cached in Init from the "Free" and "Pay" children. UpdateData reads them, so
	/// Init must run before Open.
	/// </summary>
	private GameObject fortuneFreeObject;
	private GameObject fortunePayObject;
    private GameObject bossFightFreeObject;
    private GameObject bossFightPayObject;
    private int debugTapCount;
    public UIMenuView()
    {

    }

    void Awake()
    {
        Init();
    }
    public override void Init()
    {
        titleLab.text = Lang.Get("MENU");
        base.Init();
        AddButtonMessage(shopObject, "OnShopTap");
        AddButtonMessage(collectionObject, "OnCollectionTap");
        AddButtonMessage(codeXObject, "OnCodeXTap");
        AddButtonMessage(cheekObject, "OnCheekTap");
        AddButtonMessage(helpObject, "OnHelpTap");
        AddButtonMessage(setObject, "OnSetTap");
        AddButtonMessage(debugObject, "OnDebugTap");
        AddButtonMessage(fortuneObject, "OnFortuneTap");
        // The tap handler is attached to the child named "Button", not to the boss container
        // itself.
        AddButtonMessage(bossFightObject.transform.FindChild("Button").gameObject, "OnBossFightTap");
		
		fortuneFreeObject = fortuneObject.transform.FindChild("Free").gameObject;
        fortunePayObject = fortuneObject.transform.FindChild("Pay").gameObject;
        bossFightFreeObject = bossFightObject.transform.FindChild("Free").gameObject;
        bossFightPayObject = bossFightObject.transform.FindChild("Pay").gameObject;
        InitCashBar();
    }
    public override void Open()
    {
        base.Open();
        UpdateData();
        // The counter is reset on every opening, so the five debug taps must all happen within one
        // opening.
        debugTapCount = 0;
        MoveIn();
    }
    public override void Close()
    {
        base.Close();
        GUIController.Instance.OnMenuClose();
    }
    public override void UpdateData()
    {
        base.UpdateData();
        // The fortune entry shows its Free variant while continuousBonusTimes is zero and its Pay
        // variant otherwise.
        if (Global.UserData.continuousBonusTimes == 0)
        {
            fortuneFreeObject.SetActive(true);
            fortunePayObject.SetActive(false);
        }
        else
        {
            fortuneFreeObject.SetActive(false);
            fortunePayObject.SetActive(true);
        }
        // Uses the same unlock test and daily-limit test as UIMainView.UpdateInfo. When the
        // feature is locked, the whole boss entry is hidden rather than switched.
        if (Global.UserData.level >= 5 || UTools.InArray("100", Global.UserData.unlockMonsters.Split(',')))
        {
            bossFightObject.SetActive(true);
            if (Global.UserData.freeFightBossDay < UTime.GetToday() || (Global.UserData.freeFightBossDay == UTime.GetToday() && Global.UserData.freeFightBossTimes < Config.MAX_FREE_BOSS_FIGHT_EVERYDAY))
            {
                bossFightFreeObject.SetActive(true);
                bossFightPayObject.SetActive(false);
            }
            else
            {
                bossFightFreeObject.SetActive(false);
                bossFightPayObject.SetActive(true);
            }
        }
        else
        {
            bossFightObject.SetActive(false);
        }
	}

    public override void OnCloseTap()
    {
        base.OnCloseTap();
        MoveOut();
    }

    private void OnShopTap()
    {
        GUIController.Instance.OnShopOpen();
    }
    private void OnCollectionTap()
    {
        GUIController.Instance.OnCollectionOpen();
    }
    private void OnCodeXTap()
    {
        GUIController.Instance.OnCodeXOpen();
    }
    private void OnCheekTap()
    {
        GUIController.Instance.OnCheckOpen();
    }
    private void OnHelpTap()
    {
        GUIController.Instance.OnHelpOpen();
    }
    private void OnSetTap()
    {
        GUIController.Instance.OnSetOpen();
    }
    private void OnDebugTap()
    {
        debugTapCount++;
        // The fifth tap opens the debug view and starts the count again from zero.
        if (debugTapCount >= 5)
        {
            GUIController.Instance.OnDebugOpen();
            debugTapCount = 0;
        }

    }
    private void OnFortuneTap()
    {
        GUIController.Instance.OnDailyFortuneOpen();
    }
    private void OnBossFightTap()
    {
        // While a boss is already showing, the tap only slides the menu out.
        if (!Global.isShowingBoss)
        {
            string showText = "Fight with the Cheapstake!?";
            if (Global.UserData.freeFightBossDay == UTime.GetToday() && Global.UserData.freeFightBossTimes >= Config.MAX_FREE_BOSS_FIGHT_EVERYDAY)
            {
                showText = "Fight with the Cheapstake with 5 Cash!?";
            }
            GUIController.Instance.OnConfirmOpen(showText, OnBossFight);
        }
        else
        {
            MoveOut();
        }
    }
    private void OnBossFight(object obj)
    {
        // This is the paid path. Here the user-info refresh and save events are sent only after
        // the 5 cash is taken; without enough cash, the method returns before any counter changes.
        if (Global.UserData.freeFightBossDay == UTime.GetToday() && Global.UserData.freeFightBossTimes >= Config.MAX_FREE_BOSS_FIGHT_EVERYDAY)
        {
            if (Global.UserData.cash >= 5)
            {
                Global.UserData.cash -= 5;
                GameAPI.BuyItemByCash(6, 1, 5, 100);
                SendEvent("update_user_info");
                SendEvent("save_user_data");
            }
            else
            {
                GUIController.Instance.OnAlertOpen("Not enough cash!");
                return;
            }
        }
        // A stored day earlier than today resets the counter, so the first fight of the day counts
        // as 1.
        if (Global.UserData.freeFightBossDay < UTime.GetToday())
        {
            Global.UserData.freeFightBossTimes = 0;
        }
        Global.UserData.freeFightBossDay = UTime.GetToday();
        Global.UserData.freeFightBossTimes++;
        MoveOut();
        UIGameRoot.Add("UI/UIBossWarning");
        // The menu has already started sliding out before the warning and the "boss_fight" event
        // are sent.
        SendEvent("boss_fight", 100);
    }

}
