/*
 * Offered when coins run out. A buy button opens the shop. A free-coins button is also offered
 * while newerHelp is below MAX_NEWER_HELP_TIMES and RATE_URL is set: after confirmation it opens
 * the rating URL and, 5 seconds later, grants 50 coins through "add_coin", counts the use, saves
 * and slides out.
 */
using UnityEngine;

public class UIOutOfCoinview : UIBase
{
    public GameObject freeObject;
    public GameObject buyObject;
    public UILabel countdown;
    private void Awake()
    {
        Init();
    }
    public UIOutOfCoinview()
    {

    }
    public override void Init()
    {
        base.Init();
        AddButtonMessage(buyObject, "OnBuyCoins");
    }
    public override void Open()
    {
        base.Open();
        if (Global.UserData.newerHelp < Config.MAX_NEWER_HELP_TIMES && !string.IsNullOrEmpty(Config.RATE_URL))
        {
            AddButtonMessage(freeObject, "OnFreeCoins");
        }
        else
        {
            freeObject.SetActive(false);
            // With the free button hidden, the buy button is centered at x 0.
            SetLocalX(buyObject, 0);
        }
        MoveIn();
    }

    public override void Close()
    {
        base.Close();
        GUIController.Instance.OnOutCoinClose();
    }

    public override void OnCloseTap()
    {
        base.OnCloseTap();
        MoveOut();
    }

    private void OnFreeCoins()
    {
        GUIController.Instance.OnConfirmOpen("Please rate us 5 stars to receive 50 FREE coins!", OnRateAndFreeCoin);
    }
    private void OnRateAndFreeCoin(object obj)
    {
        freeObject.SetActive(false);
        // The limit is tested again at confirm time. When it is already reached, the view just
        // slides out without granting coins.
        if (Global.UserData.newerHelp < Config.MAX_NEWER_HELP_TIMES)
        {
            // The 5-second timer is started before the URL opens, and the grant comes from
            // DelayToGetCoins.
            Invoke("DelayToGetCoins", 5f);
            Application.OpenURL(Config.RATE_URL);
        }
        else
        {
            MoveOut();
        }
        
    }
    private void DelayToGetCoins()
    {
        SendEvent("add_coin", 50);
        // Counting the grant is what eventually hides the free offer in Open.
        Global.UserData.newerHelp++;
        GUIController.Instance.OnOutCoinOpen(1);
        DordeTix.Create("nocoin-show-lv["+Global.UserData.level.ToString()+"]");
        SendEvent("update_user_info");
        SendEvent("save_user_data");
        GUIController.Instance.OnAlertOpen("You got 50 free coins!");
        MoveOut();
    }
    private void OnBuyCoins()
    {
        GUIController.Instance.OnShopOpen();
        MoveOut();
    }
}
