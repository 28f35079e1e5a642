/*
 * Runs the in-game main HUD. Init builds the fill bar, subscribes to the event bus, wires the
 * buttons, lays out the ammo clip and the active-powerup rows, starts a looping alpha pulse on the
 * tap hint and fills the labels from Global.UserData. UpdateInfo runs again on every
 * "update_user_info" event, so the level, coin, experience and fill displays and the free-spin and
 * free-boss buttons follow the shared user data. Powerup rows are tracked in two parallel lists
 * whose order matches each row's index and vertical slot, and each row removes itself through its
 * overDel callback. The boss button slides between two x positions as boss fights start and end.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class UIMainView : UIBase 
{
	public GameObject shopObject;
    public GameObject menuObject;
    public GameObject powerupObject;
    public GameObject clipObject;
    public GameObject clipBackgroundObject;
    public GameObject unlimitedObject;
    public GameObject usingPowerupObject;
	public GameObject doubleCoins;
	public GameObject tapAreaObject;
	public GameObject bossTimeObject;
	public GameObject freeBossObject;
	public GameObject freeSpinObject;
    public UILabel userLevel;
    public UILabel userCoin;
    public UISlider userExp;
	public UILabel countdownLab;
	
    /// <summary>
    /// Ids of the powerups that currently have a row. UpdateUsingPowerup checks it to skip ids that
    /// already have one, and its Count gives the next row's index and slot.
    /// </summary>
    private List<int> usingPowerupList;
    /// <summary>
    /// Row GameObjects in the same order as usingPowerupList. RemoveUsingPowerup walks this list to
    /// shift the rows below a removed one.
    /// </summary>
    private List<GameObject> usingPowerupObjectList;
    /// <summary>
    /// Built from the "Effect/FullBar" prefab in Init and driven by fullPoints in UpdateInfo.
    /// </summary>
    private tk2dProgressBar userFullBar;
	public UIMainView()
	{
		
	}
	public override void Init()
	{
        base.Init();
        // The bar must exist before UpdateInfo runs at the end of Init, because UpdateInfo writes
        // its Value.
        userFullBar = CreateGameObject("Effect/FullBar").GetComponent<tk2dProgressBar>();
        RegistEvent();
        AddButtonMessage(shopObject, "OnShopTap");
        AddButtonMessage(menuObject, "OnMenuTap");
        AddButtonMessage(powerupObject, "OnPowerupTap");
		AddButtonMessage(tapAreaObject, "OnTapAreaTap");
		AddButtonMessage(freeBossObject, "OnFreeBossTap");
		AddButtonMessage(freeSpinObject, "OnFreeSpinTap");
        InitClip();
        InitUsingPowerup();
		// Starts the tap-hint pulse. OnTapAreaAppear and OnTapAreaDisappear then re-arm each other
		// every second.
		OnTapAreaAppear(null);
        UpdateInfo(null);
		bossTimeObject.SetActive(false);
	}
    /// <summary>
    /// Takes an object so it can serve as the "update_user_info" listener. The argument is not
    /// read.
    /// </summary>
    public void UpdateInfo(object obj)
    {
        userLevel.text = Global.UserData.level.ToString();
        userCoin.text = Global.UserData.coin.ToString();
        // The fill is xp divided by the Count of the current level's config entry. For example, xp
        // 30 against a Count of 120 gives 0.25.
        userExp.sliderValue = (float)Global.UserData.xp / (float)GameConfig.GetLevelById(Global.UserData.level).Count;
        float nowFull = (float)Global.UserData.fullPoints/(float)Config.MAX_FULL;
        // Formatting to one decimal and parsing back rounds the fill to tenths, so the bar moves
        // in 10% steps. For example, 0.37 becomes "0.4" and then 0.4.
        userFullBar.Value = float.Parse(nowFull.ToString("0.0"));
		// The free-spin button is shown only while continuousBonusTimes is zero.
		if(Global.UserData.continuousBonusTimes == 0)
		{
			freeSpinObject.SetActive(true);
		}else
		{
			freeSpinObject.SetActive(false);		
		}
		// The boss entry unlocks at level 5 or higher, or when "100" is among the comma-separated
		// unlockMonsters.
		if(Global.UserData.level >= 5 || UTools.InArray("100", Global.UserData.unlockMonsters.Split(',')))
		{
			// The fight is free when the stored day is before today, or is today with fewer than
			// MAX_FREE_BOSS_FIGHT_EVERYDAY fights. An earlier stored day counts as a fresh day
			// here even though freeFightBossTimes is only reset in OnBossFight.
			if(Global.UserData.freeFightBossDay < UTime.GetToday() || (Global.UserData.freeFightBossDay == UTime.GetToday() && Global.UserData.freeFightBossTimes < Config.MAX_FREE_BOSS_FIGHT_EVERYDAY))
			{
				freeBossObject.SetActive(true);
			}else
			{
				freeBossObject.SetActive(false);
			}
		}else
		{
			freeBossObject.SetActive(false);
		}
    }
    /// <summary>
    /// Clip children are named "1" up to MAX_BULLET_COUNT. Icons numbered up to value are shown and
    /// the rest are hidden. With a max of 5, value 3 shows 1–3 and hides 4 and 5; zero hides all of
    /// them.
    /// </summary>
    public void UpdateClipCount(int value)
    {
        for (int i = 1; i < Config.MAX_BULLET_COUNT+1; i++)
        {
            if (value < i)
            {
                clipObject.transform.FindChild(i.ToString()).GetComponent<UISprite>().enabled = false;
            }
            else
            {
                clipObject.transform.FindChild(i.ToString()).GetComponent<UISprite>().enabled = true;
            }
        }
    }
    private void InitClip()
    {
        // Children numbered above MAX_BULLET_COUNT are deactivated, so the scene can hold more
        // icons than the configured clip. Every number up to childCount must name a child, or
        // FindChild returns null.
        for (int i = Config.MAX_BULLET_COUNT + 1; i < clipObject.transform.childCount+1; i++)
        {
            clipObject.transform.FindChild(i.ToString()).gameObject.SetActive(false);
        }
        // Fill the clip first, then let ResetClip choose between the clip display and the
        // unlimited display.
        UpdateClipCount(Config.MAX_BULLET_COUNT);
        ResetClip();
    }
    private void InitUsingPowerup()
    {
        usingPowerupList = new List<int>();
        usingPowerupObjectList = new List<GameObject>();
        Dictionary<int,int> powerupTimes = Global.UserData.GetUserPowerupsTime();
        int count = 0;
        foreach (KeyValuePair<int, int> entry in powerupTimes) 
        {
            // Rows for powerups already timed in user data slide in one after another at 2.0 s,
            // 2.2 s, 2.4 s and so on.
            AddUsingPowerup(entry.Key,(float)count*0.2f+2.0f);
            count++;
        }
    }
    /// <summary>
    /// A powerup activated during play gets a row with no move-in delay, unless its id already has
    /// one.
    /// </summary>
    public void UpdateUsingPowerup(int id)
    {
        if (!UTools.InArray(id, usingPowerupList))
        {
            AddUsingPowerup(id,0);
        }
    }
    private void AddUsingPowerup(int id,float delayTime)
    {
        GameObject row = CreateGameObject("UI/UIUsingPowerup");
        row.transform.parent = usingPowerupObject.transform;
        // Each row sits 60 units below the one before it. With two rows already listed, the new
        // row goes to y = -120 and gets index 2.
        row.transform.localPosition = new Vector3(0,(-usingPowerupList.Count)*60,0) ;
        row.transform.localScale = Vector3.one;
        UIUsingPowerup power = row.GetComponent<UIUsingPowerup>();
        power.powerupId = id;
        power.delayMoveInTime = delayTime;
        power.index = usingPowerupList.Count;
        // When the row finishes, it calls RemoveUsingPowerup with its own GameObject.
        power.overDel += RemoveUsingPowerup;
        usingPowerupList.Add(id);
        usingPowerupObjectList.Add(row);
    }
    /// <summary>
    /// Rows below the removed one move up one slot, and their index with them.
    /// </summary>
    private void RemoveUsingPowerup(GameObject target)
    {
        UIUsingPowerup removedRow = target.GetComponent<UIUsingPowerup>();
        foreach (GameObject p in usingPowerupObjectList)
        {
            UIUsingPowerup row = p.GetComponent<UIUsingPowerup>();
            // When index 1 is removed from rows 0, 1 and 2, row 2 becomes index 1 at localy -60.
            // The removed row is skipped because its own index is not greater.
            if (row.index > removedRow.index)
            {
                 row.index--;
                 row.localy = -row.index* 60;
            }
        }
        // List.Remove drops the first matching id, which is enough because an id gets no second
        // row.
        usingPowerupList.Remove(removedRow.powerupId);
        usingPowerupObjectList.Remove(target);
        // The object is destroyed only after both lists have dropped it.
        Destroy(target);
    }
    private void OnShopTap()
    {
        GUIController.Instance.OnShopOpen();
    }
    private void OnMenuTap()
    {
        GUIController.Instance.OnMenuOpen();
    }
    private void OnPowerupTap()
    {
        GUIController.Instance.OnPowerupOpen();
    }
	private void OnTapAreaTap()
	{
		// Destroying the hint also removes its attached tweens, which ends the pulse loop.
		Destroy(tapAreaObject);
	}
    public void ResetClip()
    {
        // While unlimitedArrows is positive, the clip and its background are hidden and the
        // unlimited marker is shown instead.
        if (Global.UserData.userPowerups.unlimitedArrows>0)
        {
            clipObject.SetActive(false);
            clipBackgroundObject.SetActive(false);
            unlimitedObject.SetActive(true);
        }else
        {
            clipObject.SetActive(true);
            clipBackgroundObject.SetActive(true);
            unlimitedObject.SetActive(false);
        }
    }
	public void DoubleCoin()
	{
		// The activeSelf guard ignores calls while the banner is already out, so tweens do not
		// pile up. The banner slides from y -81 to 81 in 0.3 s, stays for 1 s, then slides back
		// and hides.
		if(!doubleCoins.activeSelf)
		{
			doubleCoins.SetActive(true);
			TweenPosition posTween = doubleCoins.AddComponent<TweenPosition>() as TweenPosition;
			posTween.from = new Vector3(-116, -81,0);
			posTween.to =  new Vector3(-116, 81,0);
			posTween.duration =  0.3f;
			posTween.onFinished = OnDoubleCoinsAppear;
		}
	}
	
	private void OnDoubleCoinsAppear(UITweener tweener)
	{
		// The finished tween is removed so the next AddComponent starts a fresh one.
		Destroy(tweener);
		// Invoke finds the method by its name string, so a rename must update this string.
		Invoke("OnDelayToMoveOut",1);
	}
	private void OnDelayToMoveOut()
	{
		TweenPosition posTween = doubleCoins.AddComponent<TweenPosition>() as TweenPosition;
		posTween.to = new Vector3(-116, -81,0);
		posTween.from =  new Vector3(-116, 81,0);
		posTween.duration =  0.3f;
		posTween.onFinished = OnDoubleCoinsDisappear;
	}
	private void OnDoubleCoinsDisappear(UITweener tweener)
	{
		Destroy(tweener);
		doubleCoins.SetActive(false);
	}
	
	private void OnTapAreaAppear(UITweener tweener)
	{
		Destroy(tweener);
		// Each step removes the finished tween and adds one running the other way, giving a 1 s
		// pulse between alpha 0.4 and 0.8.
		TweenAlpha alphaTween = tapAreaObject.AddComponent<TweenAlpha>() as TweenAlpha;
		alphaTween.from  = 0.4f;
		alphaTween.to = 0.8f;
		alphaTween.duration = 1;
		alphaTween.onFinished = OnTapAreaDisappear;
	}
	
	private void OnTapAreaDisappear(UITweener tweener)
	{
		Destroy(tweener);
		TweenAlpha alphaTween = tapAreaObject.AddComponent<TweenAlpha>() as TweenAlpha;
		alphaTween.to = 0.4f;
		alphaTween.from = 0.8f;
		alphaTween.duration = 1;
		alphaTween.onFinished = OnTapAreaAppear;
	}
	
	private void OnFreeBossTap()
	{
		// While a boss is already showing, the tap only slides the view out. When today's free
		// fights are used up, the confirm text switches to the paid prompt.
		if(!Global.isShowingBoss)
		{
			string showText = "Fight with the Cheapstake!?";
			if(Global.UserData.freeFightBossDay == UTime.GetToday() && Global.UserData.freeFightBossTimes >= Config.MAX_FREE_BOSS_FIGHT_EVERYDAY)
			{
				showText = "Fight with the Cheapstake with 5 Cash!?";
			}
			GUIController.Instance.OnConfirmOpen(showText,OnBossFight);
		}else
		{
			MoveOut();
		}
	}
	private void OnBossFight(object obj)
	{
		// Once the daily free fights are used, the fight costs 5 cash, which is deducted locally
		// and reported through GameAPI.BuyItemByCash. Without enough cash an alert opens and the
		// counters stay unchanged.
		if(Global.UserData.freeFightBossDay == UTime.GetToday() && Global.UserData.freeFightBossTimes >= Config.MAX_FREE_BOSS_FIGHT_EVERYDAY)
		{
			if(Global.UserData.cash >= 5)
			{
				Global.UserData.cash -= 5;
				GameAPI.BuyItemByCash(6,1,5,100);
			}else
			{
				GUIController.Instance.OnAlertOpen("Not enough cash!");
				return;
			}
		}
		// The first fight on a new day resets the counter before incrementing it. For example,
		// yesterday with 3 fights becomes today with 1.
		if(Global.UserData.freeFightBossDay < UTime.GetToday())
		{
			Global.UserData.freeFightBossTimes = 0;
		}
		Global.UserData.freeFightBossDay = UTime.GetToday();
		Global.UserData.freeFightBossTimes ++;
		MoveOut();
		UIGameRoot.Add("UI/UIBossWarning");
		// This view's own _OnBoss listener also receives "boss_fight" and shifts the boss button.
		// "update_user_info" then reruns UpdateInfo, which hides the free button once the limit is
		// reached.
		SendEvent("boss_fight",100);
		SendEvent("update_user_info");
		SendEvent("save_user_data");

	}
	
	private void OnFreeSpinTap()
	{
		GUIController.Instance.OnMenuOpen();
        GUIController.Instance.OnDailyFortuneOpen();
	}
	
    private void RegistEvent()
    {
		AddListener("update_user_info",UpdateInfo);
		AddListener("add_coin_anim", _OnAddCoinAnim);
		AddListener("boss_fight",_OnBoss);
		// Both a killed boss and a boss that disappears return the boss button to its resting
		// position.
		AddListener("kill_boss",_OnBossOver);
		AddListener("boss_disappeared",_OnBossOver);
    }
	
	private void _OnAddCoinAnim(object obj)
	{
		print (" Debug : Add Coin Animation!");
	}
	private void _OnBoss(object obj)
	{
		// Moves the boss button to x -80 while a fight runs; _OnBossOver returns it to 80.
		SetLocalX(freeBossObject,-80f);
	}
	
	private void _OnBossOver(object obj)
	{
		SetLocalX(freeBossObject,80f);
	}
}
