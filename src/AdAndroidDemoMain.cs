/*
 * Demonstrates the Android ad wrapper. On start it initialises AdMob and Chartboost with the IDs
 * held in the fields and hooks the AdMob receive event. Every GUI pass then draws four stacked
 * buttons that show or hide the banner or show an interstitial. When AdMob reports a failed
 * receive, a Chartboost interstitial is shown instead.
 */
using UnityEngine;

public class AdAndroidDemoMain : MonoBehaviour
{
    private string _admobPID = "YOUR_ADMOB_PUBLISHER_ID";
    private string _cbAppId = "YOUR_CHARTBOOST_APP_ID";
    private string _cbAppSign = "YOUR_CHARTBOOST_APP_SIGNATURE";


    #region --------main---------
    // Use this for initialization
    private void Start()
    {

        Init();
    }


    private void OnGUI()
    {
        // Buttons are 200x100 and stacked with a 20-pixel gap, so they start at y = 20, 140, 260
        // and 380; the last increment leaves y at 500 for a further button.
        int x = 20, y = 20, w = 200, h = 100, space = 20;
        if (GUI.Button(new Rect(x, y, w, h), "Show AdMob Banner"))
        {
            AndroidAdManager.ShowAdMobBanner();
        }

        y += h + space;
        if (GUI.Button(new Rect(x, y, w, h), "Hide AdMob Banner"))
        {
            AndroidAdManager.HideAdMobBanner();
        }

        y += h + space;
        if (GUI.Button(new Rect(x, y, w, h), "Show AdMob Institial"))
        {
            AndroidAdManager.ShowAdMobInstitial();
        }

        y += h + space;
        if (GUI.Button(new Rect(x, y, w, h), "Show CB Institial"))
        {
            AndroidAdManager.ShowCBInterstitial();
        }

        y += h + space;

    }


    #endregion

    #region ---------common---------
    //endregion

    //region---------package funcs--------

    private void Init()
    {
        Debug.Log("--------------App Init---------------");

        //setup AdMob
        AndroidAdManager.InitAdMob(_admobPID);
        Debug.Log(">>>>>>>>>Init AdMob");

        //setup Chartboost
        AndroidAdManager.InitChartBoost(_cbAppId, _cbAppSign);
        Debug.Log(">>>>>>>>>Init CB");

        AndroidAdEventListener.onAdMobReceive = onAdMobReceive;

    }

    private void onAdMobReceive(bool success)
    {
        // Only a failed AdMob receive triggers the Chartboost fallback; a success does nothing
        // here.
        if (!success)
        {
            AndroidAdManager.ShowCBInterstitial();
        }
    }

    #endregion
}
