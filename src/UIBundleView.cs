/*
 * Shows a purchase offer for one configured item and runs its in-app purchase. Init looks up the
 * item, wires the buy button and copies the store price from the matching SKU entry onto the
 * button. A tap starts the purchase only on iPhone or Android, with the loading indicator shown.
 * BuyItemComplete turns the result code into an alert, hides the loading indicator and closes the
 * view only on success. Close then reports back to GUIController.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIBundleView : UIBase
{
    public GameObject btnObject;

    /// <summary>
    /// The offered item, set once in Init; OnTap hands it to the purchase call.
    /// </summary>
    private ItemVO vo;

    private void Awake()
    {
        this.Init();
    }
    public override void Init()
    {
        base.Init();
        ItemVO vO = GameConfig.GetItemById(7023);
        this.vo = vO;
        base.AddButtonMessage(this.btnObject, "OnTap");
        // The SKU list may be absent or empty, for example before the store has answered. In that
        // case the button keeps whatever price text the prefab already has.
        if (Global.skuInfo != null && Global.skuInfo.Count > 0)
        {
            IEnumerator enumerator = Global.skuInfo.GetEnumerator();
            try
            {
                // Only the first SKU whose productId equals the item's ProductId is used. The loop
                // stops there, so a later duplicate cannot overwrite the price.
                while (enumerator.MoveNext())
                {
                    GoogleSkuInfo googleSkuInfo = (GoogleSkuInfo)enumerator.Current;
                    if (googleSkuInfo.productId != this.vo.ProductId)
                    {
                        continue;
                    }
                    UILabel priceLabel = this.btnObject.transform.FindChild("Count").GetComponent<UILabel>();
                    priceLabel.text = googleSkuInfo.price;
                    break;
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }
    public override void Open()
    {
        base.Open();
        base.MoveIn();
    }
    public override void Close()
    {
        base.Close();
        GUIController.Instance.OnBundleClose();
    }
    public override void OnCloseTap()
    {
        base.OnCloseTap();
        base.MoveOut();
    }
    private void OnTap()
    {
        // On any other platform the tap does nothing; it also does nothing when no purchase
        // service exists. Either way the loading indicator is never shown.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Global.purchase != null)
            {
                global::Global.loading.Show();
                global::Global.purchase.BuyItem(this.vo, new Purchase.CallBackDelegate(this.BuyItemComplete));
            }
        }
    }
    private void BuyItemComplete(int state)
    {
        string empty = string.Empty;
        // Every path sets a message, and unknown codes fall back to "Purchase Failed.". So the
        // alert below always opens. For example, state 301 shows the no-connection message and the
        // view stays open.
        switch (state)
        {
            case 0:
                {
                    empty = "Purchase Successful!";
                    UnityFactory.Audio("37_Purchase successful");
                    break;
                }
            case 101:
                {
                    empty = "Purchase Failed.";
                    break;
                }
            case -102:
                {
                    empty = "Purchase Error.";
                    break;
                }
            case 103:
                {
                    empty = "Purchase Cancel.";
                    break;
                }
            case 104:
                {
                    empty = "Comsume Error.";
                    break;
                }
            case 201:
                {
                    empty = "Not enough cash, buy some more!";
                    break;
                }
            case 301:
                {
                    empty = "No internet connection! Please check your settings and try again!";
                    break;
                }
            default:
                {
                    empty = "Purchase Failed.";
                    break;
                }
        }
        if (!string.IsNullOrEmpty(empty))
        {
            GUIController.Instance.OnAlertOpen(empty);
        }
        // The loading indicator is hidden on every outcome, which undoes the Show in OnTap.
        global::Global.loading.Hide();
        // Only a successful purchase (state 0) slides the view out; failures leave it open so the
        // user can retry.
        if (state == 0)
        {
            this.OnCloseTap();
        }
    }
}
