// Stand-in for the AdMob/Chartboost ad plug-in (AndroidAdManager, AndroidAdEventListener) and the local
// notification plug-in (AndroidNotificationManager): they print what was asked. No ad network: every AdMob
// request reports that no ad was received.
using UnityEngine;

public static class AndroidAdManager
{
	public static void InitAdMob(string publisherId)
	{
		Engine.Print("[ads] AdMob init " + publisherId);
	}

	public static void InitChartBoost(string appId, string appSignature)
	{
		Engine.Print("[ads] Chartboost init " + appId);
	}

	public static void ShowAdMobBanner()
	{
		Engine.Print("[ads] AdMob banner requested: no ad received");
		NoAd();
	}

	public static void HideAdMobBanner()
	{
		Engine.Print("[ads] AdMob banner hidden");
	}

	public static void ShowAdMobInstitial()
	{
		Engine.Print("[ads] AdMob interstitial requested: no ad received");
		NoAd();
	}

	public static void ShowCBInterstitial()
	{
		Engine.Print("[ads] Chartboost interstitial shown");
	}

	static void NoAd()
	{
		if (AndroidAdEventListener.onAdMobReceive != null)
			AndroidAdEventListener.onAdMobReceive(false);
	}
}

public class AndroidAdEventListener
{
	public delegate void AdMobReceiveHandler(bool success);
	public static AdMobReceiveHandler onAdMobReceive;
}

public static class AndroidNotificationManager
{
	public static void CancelAll()
	{
		Engine.Print("[notification] all pending cancelled");
	}

	public static void SendNotification(string title, string content, int delaySeconds, int repeatIntervalSeconds)
	{
		Engine.Print("[notification] " + title + ": " + content + " (in " + delaySeconds + " s, every " + repeatIntervalSeconds + " s)");
	}

	/// <summary>No notification ever starts this app.</summary>
	public static bool IsStartByNotification()
	{
		return false;
	}

	public static string getNotificationCode()
	{
		return "";
	}
}
