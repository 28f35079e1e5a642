/*
 * Shows a tip with the coin limit and the clock time when coins will be back to that limit. The
 * tip removes itself when the user already has at least that many coins.
 */
using System;
using UnityEngine;

public class UICoinTip : UBehaviour
{
    public UILabel infoLab;

    private string initStr;

    private void Awake()
    {
        // The raw template with its %num% and %time% placeholders is captured before Start
        // overwrites the label.
        this.initStr = this.infoLab.text;
    }
    private void Start()
    {
        int onOfflineCoinLimit = SpecialAbility.Instance.GetNewOnOffLineCoinLimit(false);
        if (Global.UserData.coin >= onOfflineCoinLimit)
        {
            UnityEngine.Object.Destroy(base.gameObject);
            return;
        }
        float onOfflineTimeInterval = SpecialAbility.Instance.GetNewOnOffLineTimeInterval(false);
        // Time to refill is the interval multiplied by the number of missing coins. For example,
        // an interval of 300 with limit 10 and 7 coins gives 900 seconds from now.
        DateTime refillTime = DateTime.Now.AddSeconds((double)(onOfflineTimeInterval * (float)(onOfflineCoinLimit - Global.UserData.coin)));
        this.initStr = this.initStr.Replace("%num%", onOfflineCoinLimit.ToString()).Replace("%time%", refillTime.ToShortTimeString());
        this.infoLab.text = this.initStr;
    }
}
