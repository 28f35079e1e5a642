/*
 * Opens and closes the game's popup panels and keeps each live instance in its own GameObject
 * field, which doubles as the flag that the panel is open. Most open methods first close an
 * existing instance of the same panel, send game_pause, create the prefab through UIGameRoot.Add
 * and pass settings to the view before calling Open. Most close methods cache or destroy the
 * object, clear its field and send game_continue when ChargeGameContinue finds the game paused
 * with no blocking panel left. Update maps the Escape key to closing the top panel in a fixed
 * priority order, or to exit_app when none of those panels is open.
 */
using UnityEngine;
using System.Collections;
using P31;
using System;

public class GUIController : UBehaviour {
	/// <summary>
	/// Callback type handed to views for button presses and load completion. Its argument is
	/// whatever the view passes.
	/// </summary>
	public delegate void BtnCallBack(object obj);
	
	/// <summary>
	/// Each panel field holds the live instance while that panel is open. ChargeGameContinue and
	/// the Escape handler test these fields to decide what is open.
	/// </summary>
	public GameObject coverObject;//转场遮罩
	public GameObject mainObject;//首页
	public GameObject menuObject;//菜单
	public GameObject shopObject;//商店
	public GameObject collectionObject;//怪物图鉴
	public GameObject codeXObject;//图鉴
	public GameObject cheeklistObject;//成就
	public GameObject abilityObject;//天赋
	public GameObject helpObject;//帮助
	public GameObject setObject;//设定
	
	public GameObject alertObject;//警告窗
	public GameObject confirmObject;//离开确认窗
	public GameObject outOfCoinObject;//弹出金币不足
	public GameObject jackpotObject;//幸运转盘
	public GameObject dailyFortuneObject;//每日幸运转盘
	public GameObject levelObject;//升级窗
	public GameObject powerupObject;//场景上的宝箱奖励（和levelup的基本相同）
	public GameObject debugObject;//debug
	public GameObject itemGetObject;//獲得道具
	public GameObject notifyObject;//成就通知
	public GameObject bundleObject;
	public GameObject welcomeObject;//welcome back
	
	private static GUIController instance;

	public static GUIController Instance
	{
		get
		{
			// The instance is found on first access from the scene object named Entrance and then
			// cached. If no such object exists, Find returns null and GetComponent throws
			// NullReferenceException.
			if(instance == null)
			{
				instance = GameObject.Find("Entrance").GetComponent<GUIController>();
			}
			return instance;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Each Escape press closes one panel, chosen in this order: alert, confirm, out-of-coin,
		// level-up, jackpot, power-up, bundle, welcome, shop, collection, codex, checklist,
		// settings, help, daily fortune, then menu.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GameObject topPanel = null;
			if(alertObject != null)
			{
				topPanel = alertObject;
			}
			else if(confirmObject != null)
			{
				topPanel = confirmObject;
			}
			else if(outOfCoinObject != null)
			{
				topPanel = outOfCoinObject;
			}
			else if(levelObject != null)
			{
				topPanel = levelObject;
			}
			else if(jackpotObject != null)
			{
				topPanel = jackpotObject;
			}
			else if(powerupObject != null)
			{
				topPanel = powerupObject;
			}
			else if(bundleObject != null)
			{
				topPanel = bundleObject;
			}
			else if(welcomeObject != null)
			{
				topPanel = welcomeObject;
			}
			else if(shopObject != null)
			{
				topPanel = shopObject;
			}
			else if(collectionObject != null)
			{
				topPanel = collectionObject;
			}
			else if(codeXObject != null)
			{
				topPanel = codeXObject;
			}
			else if(cheeklistObject != null)
			{
				topPanel = cheeklistObject;
			}
			else if(setObject != null)
			{
				topPanel = setObject;
			}
			else if(helpObject != null)
			{
				topPanel = helpObject;
			}
			else if(dailyFortuneObject != null)
			{
				topPanel = dailyFortuneObject;
			}
			else if(menuObject != null)
			{
				topPanel = menuObject;
			}
			else
			{
				// Reached only when none of the listed fields is set. The cover, notification,
				// item-get and debug panels do not stop it.
				SendEvent("exit_app");
			}

			if(topPanel != null)
			{
				// Every panel in the chain must carry a UIBase component; it is asked to close
				// through OnCloseTap.
				topPanel.GetComponent<UIBase>().OnCloseTap();
			}
		}
	}
	
	public void LoadingMain()
	{
		// Must run before OnPowerupClose, which reaches into mainObject's UIMainView.
		mainObject = UIGameRoot.Add("UI/UIMain");
		mainObject.GetComponentInChildren<UIMainView>().Init();
	}
	
	//菜单
	public void OnMenuOpen()
	{
		// Closing the old menu first keeps a single instance. Any game_continue that close sends
		// is followed by the game_pause below.
		if(menuObject!=null)
		{
			OnMenuClose();
		}
		
		SendEvent("game_pause");
		menuObject = UIGameRoot.Add("UI/UIMenu");
		UIMenuView c = menuObject.GetComponent<UIMenuView>(); 
		c.Open();
	}
	
	public void OnMenuClose()
	{
		UIGameRoot.ToCache(menuObject);
		menuObject = null;
		
		if(ChargeGameContinue())
		{
			SendEvent("game_continue");
		}
	}
	
	//商店
	public void OnShopOpen()
	{
		// Opens the shop on content page 1.
		OnShopOpen(1);
	}

	public void OnShopOpen(int content)
	{
		if(shopObject != null)
		{
			OnShopClose();
		}

		SendEvent("game_pause");
		shopObject = UIGameRoot.Add("UI/UIShop");
		UIShopVIew view = shopObject.GetComponent<UIShopVIew>();
		view.SetContent(content);
		view.Open();
	}
	
	public void OnShopClose()
	{
		UIGameRoot.ToCache(shopObject);
		shopObject = null;

		if(ChargeGameContinue())
		{
			SendEvent("game_continue");
		}

		// Random.Range over 0 to 1 exceeds 0.85 about 15% of the time, so roughly one shop close
		// in seven shows an interstitial ad.
		if(UnityEngine.Random.Range(0f,1f)>0.85f)
		{
			AndroidAdManager.ShowAdMobInstitial();
		}
	}

	public void BindShopCashItem()
	{
		// Refreshes cash item prices only while the shop is open.
		if(shopObject != null)
		{
			UIShopVIew view = shopObject.GetComponent<UIShopVIew>();
			view.BindCashItemPrice();
		}
	}
	
	//怪物图鉴
	public void OnCollectionOpen()
	{
		if(collectionObject!=null)
		{
			OnCollectionClose();
		}
		
		SendEvent("game_pause");
		// These catalogue-style panels send game_pause but are not in ChargeGameContinue's list,
		// so they do not keep play paused by themselves.
		collectionObject = UIGameRoot.Add("UI/UICollection");
	}
	
	public void OnCollectionClose()
	{
		// Closing this panel does not send game_continue.
		Destroy(collectionObject);
	}
	
	
	//图鉴
	public void OnCodeXOpen()
	{
		if(codeXObject!=null)
		{
			OnCodeXClose();
		}
		
		SendEvent("game_pause");
		codeXObject = UIGameRoot.Add("UI/UICodeX");
	}
	
	public void OnCodeXClose()
	{
		Destroy(codeXObject);
	}
	
	//成就
	public void OnCheckOpen()
	{
		if(cheeklistObject!=null)
		{
			OnCheckClose();
		}
		
		SendEvent("game_pause");
		cheeklistObject = UIGameRoot.Add("UI/UICheck");
	}
	
	public void OnCheckClose()
	{
		Destroy(cheeklistObject);
	}
	
	//帮助
	public void OnHelpOpen()
	{
		if(helpObject!=null)
		{
			OnHelpClose();
		}
		
		SendEvent("game_pause");
		helpObject = UIGameRoot.Add("UI/UIHelp");
	}
	
	public void OnHelpClose()
	{
		Destroy(helpObject);
	}
	
	//设定
	public void OnSetOpen()
	{
		if(setObject!=null)
		{
			OnSetClose();
		}
		
		SendEvent("game_pause");
		setObject = UIGameRoot.Add("UI/UISet");
	}
	
	public void OnSetClose()
	{
		Destroy(setObject);
	}
	
	//遮罩
	public void OnCoverOpen()
	{
		if(coverObject!=null)
		{
			OnCoverClose();
		}
		
		// The cover neither pauses nor resumes the game.
		coverObject = UIGameRoot.Add("UI/UICover");
	}
	
	public void OnCoverReady(BtnCallBack callback)
	{
		if(coverObject!=null)
		{
			UICoverView view = coverObject.GetComponent<UICoverView>();
			// The callback is assigned before Ready is called. Nothing happens when no cover is
			// open.
			view.loadCompleteCallBack = callback;
			view.Ready();
		}
	}
	
	public void OnCoverClose()
	{
		Destroy(coverObject);
	}
	
	//幸运大转盘
	public void OnJackpotOpen()
	{
		if(jackpotObject!=null)
		{
			// Passing -1 closes the old wheel without granting a reward.
			OnJackpotClose(-1);
		}
		
		SendEvent("game_pause");
		jackpotObject = UIGameRoot.Add("UI/UIJackpot");
	}
	
	public void OnJackpotClose(int reward)
	{
		if(reward >= 0)
		{
			// The counter is raised before jackpot_complete is sent because CheckController's
			// ChargeJackpot reads it while handling that event.
			Global.UserData.completeJackpot++;
			SendEvent("jackpot_complete",reward);			
			// Reward indices 0 to 4 grant 10, 50, 100, 200 or 500 coins. Indices 5 and 6 send
			// create_item with item 1001 ×10 or 8003 ×3. Index 7 sends add_item with 8008 ×3.
			// Other indices grant nothing beyond the counter and the event.
			switch(reward)
			{
			case 0:
				SendEvent("jackpot_coins",10);
				break;
			case 1:
				SendEvent("jackpot_coins",50);
				break;
			case 2:
				SendEvent("jackpot_coins",100);
				break;
			case 3:
				SendEvent("jackpot_coins",200);
				break;
			case 4:
				SendEvent("jackpot_coins",500);
				break;
			case 5:
				Hashtable param = new Hashtable();
				param["itemid"] = 1001;
				param["count"] = 10;
				SendEvent("create_item",param);
				break;
			case 6:
				param = new Hashtable();
				param["itemid"] = 8003;
				param["count"] = 3;
				SendEvent("create_item",param);
				break;
			case 7:
				param = new Hashtable();
				param["itemid"] = 8008;
				param["count"] = 3;
				SendEvent("add_item",param);
				break;
			}
		}
		
		Destroy(jackpotObject);
		jackpotObject = null;
		
		if(ChargeGameContinue())
		{
			SendEvent("game_continue");
		}
	}
	
	//每日幸运转盘
	public void OnDailyFortuneOpen()
	{
		if(dailyFortuneObject!=null)
		{
			OnDailyFortuneClose(-1);
		}
		
		// The daily wheel opens without sending game_pause.
		dailyFortuneObject = UIGameRoot.Add("UI/UIDailyFortune");
		UIDailyFortuneView view = dailyFortuneObject.GetComponent<UIDailyFortuneView>();
		view.Open();
	}
	
	public void OnDailyFortuneClose(int reward)
	{
		UIGameRoot.ToCache(dailyFortuneObject);
		dailyFortuneObject = null;
	}

	//升级
	public void OnLevelupOpen(int levelNumber, BtnCallBack callBack)
	{
		if(levelObject!=null)
		{
			OnLevelupClose();
		}
		
		SendEvent("game_pause");
		levelObject = UIGameRoot.Add("UI/UILevelup");
		UILevelupView c = levelObject.GetComponent<UILevelupView>();
		c.levelNumber = levelNumber;
		c.callBack = callBack;
		c.Open();
	}
	
	public void OnLevelupClose()
	{
		UIGameRoot.ToCache(levelObject);
		levelObject = null;
		
		if(ChargeGameContinue())
		{
			SendEvent("game_continue");
		}
	}
	
	//警告
	public void OnAlertOpen(string info)
	{
		OnAlertOpen(info, null);
	}

	public void OnAlertOpen(string info,BtnCallBack callback)
	{
		if(alertObject!=null)
		{
			OnAlertClose();
		}

		// Unlike the menu and shop, the panel is created here before game_pause is sent.
		alertObject = UIGameRoot.Add("UI/UIAlert");

		SendEvent("game_pause");
		UIAlertView c = alertObject.GetComponent<UIAlertView>();
		c.info = info;
		c.okDel = callback;
		c.Open();
	}
	
	public void OnAlertClose()
	{
		UIGameRoot.ToCache(alertObject);
		alertObject = null;
		
		if(ChargeGameContinue())
		{
			SendEvent("game_continue");
		}
	}
	
	//确认窗
	public void OnConfirmOpen(string info,BtnCallBack okCallBack)
	{
		// Opens the confirm dialog with no close callback.
		OnConfirmOpen(info,okCallBack,null);
	}
	
	public void OnConfirmOpen(string info,BtnCallBack okCallBack,BtnCallBack closeCallBack)
	{
		if(confirmObject!=null)
		{
			OnConfirmClose();
		}
		
		confirmObject = UIGameRoot.Add("UI/UIConfirm");
		
		SendEvent("game_pause");
		UIConfirmView c = confirmObject.GetComponent<UIConfirmView>();
		c.info = info;
		c.okDel = okCallBack;
		c.closeDel = closeCallBack;
		c.Open();
	}
	
	public void OnConfirmClose()
	{
		UIGameRoot.ToCache(confirmObject);
		confirmObject = null;
		
		if(ChargeGameContinue())
		{
			SendEvent("game_continue");
		}
	}
	
	//退出确认窗
	public void OnConfirmExitOpen(string info,BtnCallBack okCallBack)
	{
		if(confirmObject!=null)
		{
			OnConfirmClose();
		}
		
		// Shares confirmObject with the normal confirm dialog, so only one of the two can be open.
		// It uses a different prefab but the same UIConfirmView.
		confirmObject = UIGameRoot.Add("UI/UIConfirmExit");
		
		SendEvent("game_pause");
		UIConfirmView c = confirmObject.GetComponent<UIConfirmView>();
		c.info = info;
		c.okDel = okCallBack;
		c.Open();
	}
	
	public void OnConfirmExitClose()
	{
		// The exit dialog is destroyed, while OnConfirmClose returns its dialog to the cache.
		Destroy(confirmObject);
		confirmObject = null;
		
		if(ChargeGameContinue())
		{
			SendEvent("game_continue");
		}
	}
	
	//金币不足
	public void OnOutCoinOpen(int state)
	{
		// A second call while this panel is open is ignored rather than reopening it.
		if( outOfCoinObject == null)
		{	
			SendEvent("game_pause");
			outOfCoinObject = UIGameRoot.Add("UI/UIOutOfCoin");
			UIOutOfCoinview c = outOfCoinObject.GetComponent<UIOutOfCoinview>();
			c.Open();
		}

	}
	
	public void OnOutCoinClose()
	{
		UIGameRoot.ToCache(outOfCoinObject);
		outOfCoinObject = null;
		
		if(ChargeGameContinue())
		{
			SendEvent("game_continue");
		}
	}
	
	//场景道具
	public void OnPowerupOpen()
	{
		if( powerupObject == null)
		{
			SendEvent("game_pause");
			powerupObject = UIGameRoot.Add("UI/UIPowerup");
			UIPowerupView c = powerupObject.GetComponent<UIPowerupView>();
			c.Open();
		}
		else
		{
			UIPowerupView powerupView = powerupObject.GetComponent<UIPowerupView>();
			// A repeat open while the panel is shown moves it out instead, unless it is already
			// moving.
			if(!powerupView.IsMoving)
			{
				powerupView.MoveOut(powerupView.bodyObject);
			}
		}
	}
	
	public void OnPowerupClose()
	{
		UIGameRoot.ToCache(powerupObject);
		powerupObject = null;
		// Shows the power-up button on the main view again, which requires LoadingMain to have
		// run.
		Instance.mainObject.GetComponent<UIMainView>().powerupObject.SetActive(true);
		
		if(ChargeGameContinue())
		{
			SendEvent("game_continue");
		}
	}
	
	//debug
	public void OnDebugOpen()
	{
		if(debugObject==null)
		{
			// The debug panel is created once and sends no pause or resume.
			debugObject = UIGameRoot.Add("UI/UIDebug");
		}
	}
	
	public void OnDebugClose()
	{
		Destroy(debugObject);
	}
	
	//ItemGet
	public void OnItemGetOpen(int itemId)
	{
		if(itemGetObject!=null)
		{
			OnItemGetClose();
		}

		// The item-get and notification popups neither pause nor resume the game.
		itemGetObject = UIGameRoot.Add("UI/UIItemGet");
		UIItemGetView c = itemGetObject.GetComponent<UIItemGetView>();
		c.itemId = itemId;
		c.Open();
	}
	
	public void OnItemGetClose()
	{
		UIGameRoot.ToCache(itemGetObject);
		itemGetObject = null;
	}

	//Check
	public void OnNotifyOpen(string info)
	{
		if(notifyObject != null)
		{
			OnNotifyClose();
		}
		
		notifyObject = UIGameRoot.Add("UI/UINotifyCheck");
		UINotifyCheckView c = notifyObject.GetComponent<UINotifyCheckView>();
		c.info = info;
		c.Open();
	}
	
	public void OnNotifyClose()
	{
		UIGameRoot.ToCache(notifyObject);
		notifyObject = null;
	}

	//Bundle
	public void OnBundleOpen()
	{
		if(bundleObject != null)
		{
			OnBundleClose();
		}
		
		// Sent after the old bundle is closed, since that close may resume play.
		SendEvent("game_pause");
		bundleObject = UIGameRoot.Add("UI/UIBundle");
		UIBundleView c = bundleObject.GetComponent<UIBundleView>();
		c.Open();
	}
	
	public void OnBundleClose()
	{
		Destroy(bundleObject);
		bundleObject = null;
		
		if(ChargeGameContinue())
		{
			SendEvent("game_continue");
		}
	}

	//Welcome
	public void OnWelcomeOpen(int count1, int count2, int count3, int count4, BtnCallBack callback)
	{
		// Ignored while a welcome panel is open, so the first counts and callback stay.
		if(welcomeObject == null)
		{
			SendEvent("game_pause");
			
			welcomeObject = UIGameRoot.Add("UI/UIWelcome");
			UIWelcomeView c = welcomeObject.GetComponent<UIWelcomeView>();
			c.count1 = count1;
			c.count2 = count2;
			c.count3 = count3;
			c.count4 = count4;
			// The callback is added with += to the view's delegate rather than assigned.
			c.callback+=callback;
			c.Open();
		}
	}
	
	public void OnWelcomeClose()
	{
		// The null guard stops a second close from sending game_continue again.
		if(welcomeObject!=null)
		{
			Destroy(welcomeObject);
			welcomeObject = null;
			
			if(ChargeGameContinue())
			{
				SendEvent("game_continue");
			}
		}
	}

	public bool ChargeGameContinue()
	{
		// Resuming is allowed only from GamePause and only when none of these ten panels remains.
		// Panels outside this list, such as help, settings, collection and daily fortune, never
		// block it. Example: closing the shop while an alert is still open returns false, so play
		// stays paused.
		if(Global.GameState == GameState.State.GamePause 
		   && menuObject == null 
		   && shopObject == null 
		   && jackpotObject == null 
		   && powerupObject == null
		   && levelObject == null
		   && confirmObject == null
		   && alertObject == null
		   && outOfCoinObject == null
		   && welcomeObject == null
		   && bundleObject == null)
		{
			return true;
		}
		
		return false;
	}
}
