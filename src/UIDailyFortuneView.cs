/*
 * Runs an eight-slot daily prize wheel. Init picks a prize set from the weekday and fills the
 * dial, and Open resets the spin state and shows the panel. The Spin button takes cash when
 * continuousBonusTimes is above zero, records the spin in user data and, after a short delay,
 * starts OnSpin. OnSpin lets Update turn the dial freely, then picks a weighted slot, tweens the
 * dial onto it and grants the prize through FortuneReward. The clicked and resultRotate flags,
 * shared with Update, decide when the free spin runs, and Close reports the chosen slot index to
 * the GUI controller.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDailyFortuneView : UIBase {
	public GameObject dailyFortuneObject;
	public GameObject dialObject;
	public GameObject spinObject;
	public GameObject lockObject;
	public GameObject freeObject;
	public GameObject payObject;
	public GameObject bonusObject;
	public GameObject roleObject;
	public GameObject lightObject;
	public UILabel infoLab;
	
	/// <summary>
	/// Prize entries for today's set; BindData and FortuneReward read the first eight, and index 7
	/// is treated as the top prize.
	/// </summary>
	private List<BonusVO> fortunes;
	private bool clicked;
	private bool resultRotate;
	/// <summary>
	/// Slot picked by the last spin; it stays 0 if the panel closes without a finished spin.
	/// </summary>
	private int rewardIndex;
	
	private string tipsStr;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();
		
		dailyFortuneObject.SetActive(false);
		
		// The non-breaking spaces keep the words together when the label wraps; %num% is replaced
		// in CheckUserBonus.
		tipsStr = "Guarantee\u00A0winning the Top Prize in\u00A0%num%\u00A0spins!";
		
		BindData();
	}
	
	public override void Open() {
		base.Open();
		
		// Clearing both flags stops Update from turning the dial, and the dial is set back to zero
		// rotation before the panel shows.
		clicked = false;
		resultRotate = false;
		rewardIndex = 0;
		dialObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		
		roleObject.SetActive(false);
		lockObject.SetActive(false);
		dailyFortuneObject.SetActive(true);
		
		AddButtonMessage(spinObject, "Spin");
		UpdateData();
		
		MoveIn();
	}
	
	public override void Close() {
		base.Close();
		
		RemoveButtonMessage(spinObject);
		// Sends the slot from the last spin (0 if none) so the controller can act on the result.
		GUIController.Instance.OnDailyFortuneClose(rewardIndex);
	}
	
	protected override void Update() {
		base.Update();
		
		if (dailyFortuneObject.activeSelf && clicked && !resultRotate) {
			// Turns the dial 1080 degrees per second clockwise, from the moment OnSpin sets
			// clicked until it sets resultRotate.
			dialObject.transform.Rotate(new Vector3(0, 0, -360 * Time.deltaTime * 3));
		}
	}
	
	
	public override void OnCloseTap() {
		base.OnCloseTap();
		
		MoveOut();
	}
	
	public override void UpdateData() {
		base.UpdateData();
		
		lightObject.SetActive( false );
		
		CheckUserBonus();
	}
	
	private void BindData() {
		// Monday and Thursday keep set 1, Tuesday and Friday use set 2, and Wednesday, Saturday
		// and Sunday use set 3. The day is read once, when Init runs.
		int fortuneSet = 1;
		switch(DateTime.Now.DayOfWeek) {
			case DayOfWeek.Tuesday:
			case DayOfWeek.Friday:
				fortuneSet = 2;
				break;
			case DayOfWeek.Wednesday:
			case DayOfWeek.Saturday:
				fortuneSet = 3;
				break;
			case DayOfWeek.Sunday:
				fortuneSet = 3;
				break;
		}
		fortunes = GameConfig.GetBonusBySet(fortuneSet);
		
		bonusObject.GetComponent<UISprite>().spriteName = "Special" + fortuneSet;
		
		// Dial children are named "1" to "8" and each is paired with entry i - 1, so the set must
		// hold at least eight entries. An entry with several reward items shows the special sprite
		// enlarged and no count.
		for(int i = 1; i <= 8; i++) {
			BonusVO fortune = fortunes[i - 1];
			
			if (fortune.RewardItem.Length > 1) {
				Transform icon = dialObject.transform.FindChild(i + "/Icon");
				icon.localScale = new Vector3(300, 300);
				icon.localPosition = new Vector3(15, -22);
				icon.GetComponent<UISprite>().spriteName = "Special" + fortuneSet;
				dialObject.transform.FindChild(i + "/Label").GetComponent<UILabel>().text = string.Empty;
			} else {
				dialObject.transform.FindChild(i + "/Icon").GetComponent<UISprite>().spriteName = fortune.RewardItem[0].ToString();
				dialObject.transform.FindChild(i + "/Label").GetComponent<UILabel>().text = "x " + fortune.RewardCount[0];
			}
		}
	}
	
	private void Spin() {
		// Refreshes the free and pay buttons before the charge check.
		UpdateData();

		if(Global.UserData.continuousBonusTimes > 0) {
			// The price is read back from the pay label's text. With too little cash a confirm
			// dialog offers the shop and the spin does not happen.
			int cost = int.Parse(payObject.transform.FindChild("Label").GetComponent<UILabel>().text);
			if(Global.UserData.cash < cost) {
				GUIController.Instance.OnConfirmOpen("Not enough cash!", OpenCashShop);
				return;
			}
			
			Global.UserData.cash -= cost;
			GameAPI.BuyItemByCash(5, 1, cost, 0);
		}

		rewardIndex = 0;
		clicked = false;
		resultRotate = false;
		
		lockObject.SetActive(true);
		
		freeObject.SetActive(false);
		payObject.SetActive(false);
		
		// Today's date and both counters are saved now, before the result is known, so
		// CheckUserBonus shows the pay button after this spin.
		Global.UserData.lastBonusDay = UTime.GetToday();
		Global.UserData.continuousBonusTimes += 1;
		Global.UserData.completeFortuneSpins += 1;
		
		// Unhooking the button stops a second tap until OnSpin hooks it back up after the reward.
		RemoveButtonMessage(spinObject);
		
		Invoke("DelaySpin", 0.3f);
		
		
		// Audio
		UnityFactory.Audio("11_Spin");
		
		SendEvent("daily_fortune");
		SendEvent("update_user_info");
		SendEvent("save_user_data");
	}
	
	private void DelaySpin() {
		StartCoroutine(OnSpin());
		
		// Audio
		UnityFactory.Audio("25_Jackpot spin");
	}
	
	private IEnumerator OnSpin() {
		// The clicked guard stops a second coroutine from running the sequence twice.
		if(!clicked) {
			clicked = true;
			yield return new WaitForSeconds(3.0f);
			
			resultRotate = true;
			
			dialObject.transform.rotation = Quaternion.Euler(Vector3.zero);
			// Cumulative weighted pick: with rates 0.5, 0.3, 0.2 and ranFlt 0.6, the total reaches
			// 0.5 (not above 0.6) and then 0.8, so slot 1 wins. If the rates never pass ranFlt,
			// rewardIndex stays 0.
			float ranFlt = UnityEngine.Random.Range(0.0f,1.0f);
			double total = 0;
			for (int i=0;i<fortunes.Count;i++)
			{
				total += fortunes[i].Rate;
				if(total > ranFlt)
				{
					rewardIndex = i;
					break;
				}
			}
			// Five full turns plus 45 degrees for each slot short of 8: slot 1 gives -1800 - 315 =
			// -2115 degrees, reached over 5 seconds.
			iTween.RotateTo(dialObject, iTween.Hash("rotation", (-new Vector3(0, 0, 360) * 5) - new Vector3(0, 0, (8 - rewardIndex) * 45), "time", 5.0f));
			
			yield return new WaitForSeconds(5.0f);
			
			lightObject.SetActive( true );
			
			
			FortuneReward(rewardIndex);
			
			yield return new WaitForSeconds(1.0f);
			
			lightObject.SetActive( false );
			
			AddButtonMessage(spinObject, "Spin");
			lockObject.SetActive(false);
			
			CheckUserBonus();
		}
	}
	
	/// <summary>
	/// Sends one add_item event for each item and count pair, so RewardCount must have at least as
	/// many entries as RewardItem.
	/// </summary>
	private void FortuneReward(int reward) {
		
		BonusVO fortune = fortunes[reward];
		int rewardCount = fortune.RewardItem.Length;
		for(int i = 0; i < rewardCount; i++) {
			int itemId = fortune.RewardItem[i];
			int count = fortune.RewardCount[i];
			
			Hashtable hash = new Hashtable();
			hash["itemid"] = itemId;
			hash["count"] = count;
			SendEvent("add_item", hash);
		}
		
		// Check if get prize item
		if(reward == 7) {
			Global.UserData.completeSpecialBonus += 1;
		}
		
		// Check if get spectial bonus item
		if(Global.UserData.continuousBonusTimes == 6) {
			fortune = fortunes[7];
			rewardCount = fortune.RewardItem.Length;
			for(int i = 0; i < rewardCount; i++) {
				int itemId = fortune.RewardItem[i];
				int count = fortune.RewardCount[i];
				
				Hashtable hash = new Hashtable();
				hash["itemid"] = itemId;
				hash["count"] = count;
				SendEvent("add_item", hash);
			}
			
			Global.UserData.completeSpecialBonus += 1;
			SendEvent("daily_fortune_complete", 7);
		}
		
		
		
		SendEvent("daily_fortune_complete", reward);
		
		SendEvent("update_user_info");
		SendEvent("save_user_data");
	}
	
	private void CheckUserBonus() {
		// A free spin is offered only when the last spin was on an earlier day. Otherwise the pay
		// button shows.
		if(Global.UserData.lastBonusDay < UTime.GetToday()) {
			freeObject.SetActive(true);
			payObject.SetActive(false);
		} else {
			freeObject.SetActive(false);
			payObject.SetActive(true);
		}
		
		if(Global.UserData.continuousBonusTimes >= 6) {
			infoLab.text = "Congrats!\n\u00A0You\u00A0won\u00A0the\u00A0Prize!";
		} else {
			// Counts down to six spins: after 2 spins the label reads 4.
			infoLab.text = tipsStr.Replace("%num%", (6 - Global.UserData.continuousBonusTimes).ToString());
		}
	}
	
	
	
	protected override void OnMoveInFinish(UITweener tweener) {
		base.OnMoveInFinish(tweener);
		
		roleObject.SetActive(true);
		
		// Slides the character in from 200 units to the right over 0.3 seconds, once the panel has
		// finished moving in.
		TweenPosition tp = roleObject.AddComponent<TweenPosition>();
		tp.from = new Vector3(-91, 187.5f, 0) + new Vector3(200, 0, 0);
		tp.to = new Vector3(-91, 187.5f, 0);
		tp.duration = 0.3f;
	}
	
	public override void MoveOut ()
	{
		base.MoveOut ();
		
		// Slides the character 200 units right from wherever it is now, alongside the panel moving
		// out.
		TweenPosition tp = roleObject.AddComponent<TweenPosition>();
		tp.to = roleObject.transform.localPosition + new Vector3(200, 0, 0);
		tp.from = roleObject.transform.localPosition;
		tp.duration = 0.2f;
	}
	
	/// <summary>
	/// Used as the confirm callback when cash is short. The argument is ignored, and the panel
	/// moves out before the shop opens.
	/// </summary>
	private void OpenCashShop(object obj) {
		MoveOut();
		GUIController.Instance.OnShopOpen();
	}
}
