using UnityEngine;
using System.Collections.Generic;



public static class CostType {
	public const string DOLLAR	= "Dollar";
	public const string COIN	= "Coin";
	public const string CASH	= "Cash";
}

public static class Global {	
	public static GameObject resource;
	public static GameObject SceneObject;
	
	public static UserVO UserData;
	
	public static Camera GameCamera;
	public static Camera GUICamera;
	public static Camera BackgroundCamera;
	
	public static GameObject GameUIRoot;
	
	public static GameState.State GameState;
	
	public static bool TutorialShoot=true; //Whether is in Tutorial shooting state
	
	public static LoadingView loading;
	
	public static bool debuger = true;
	
	public static GameObject tutorialTip;
	
	public static Version version;
	public static string gameVersion;
	public static string[] tips;
	
	public static bool noCoinTip = false;
	public static GameObject ui_payment_tip;
	
	public static GameObject rate;
	public static bool saveItemTip=false;	//If the save item tip shows
	public static bool isShowingBoss = false;
	/// <summary>
	/// Starts at -5 so the first time check passes right away.
	/// </summary>
	public static float outOfPowerupsLastDisplayTime = -5f;

	public static bool ifNeedUpdate=false;
	
	public static Purchase purchase;	// for buying google items
	public static bool isSupportIAB = false;// Support In App Purchase or not
	/// <summary>
	/// Holds GoogleSkuInfo entries; it stays null until the store data loads.
	/// </summary>
	public static List<object> skuInfo = null;	//List of productId and price
	public static List<object> currentPurchase;
	/// <summary>
	/// Divisor for sprite scale in the tutorial; it must not be 0.
	/// </summary>
	public static float pictureQuality=1.0f;
	public static string platform = null;
}
