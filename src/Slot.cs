/*
 * Drives the slot machine. It owns a SlotView, lets a spin start only while idle, picks the result
 * string for each spin and passes view events on to outside delegates. Results come from a queue
 * that InitData rebuilds, unless a forced 1,1,1 overrides them; the chance of that grows on each
 * spin it misses. State returns to Idle only when the view reports that the spin is over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Slot : UBehaviour {
	public delegate void StartSlotDelegate();
	public delegate void StopSlotDelegate(string result, int index);
	public delegate bool SlotOverDelegate();
	
	public enum SlotState {
		Idle=0,Slot
	}
	
	public SlotView slotView;
	
	public StartSlotDelegate startSlotDel;
	public StopSlotDelegate stopSlotDel;
	public SlotOverDelegate slotOverDel;
	
	/// <summary>
	/// InitData replaces it with exactly one entry, a comma-separated three-reel result.
	/// </summary>
	Queue<string> resultList;
	string currentResult;
	SlotState state;
	
	bool move;
	
	/// <summary>
	/// Chances of forcing 1,1,1; each grows by its step after a miss and resets after a hit.
	/// </summary>
	float current777Rate;
	float fullCurrent777Rate;
	
	GameObject handleObject;
	
	public void Init() {

		slotView = gameObject.AddComponent<SlotView>();
		slotView.Init();
		slotView.startSlotDel += StartSlot;
		slotView.stopSlotDel += StopSlot;
		slotView.slotOverDel += SlotOver;
		
		state = SlotState.Idle;
		current777Rate = Config.SLOT_777_BASE_RATE;
		fullCurrent777Rate = Config.SLOT_FULL_777_BASE_RATE;
		handleObject = transform.FindChild("handle").gameObject;
		
		InitData();
	}
	
	public void InitData() {
		resultList = new Queue<string>();
		
		bool ifSpecial = false;
		double roll = Random.Range(0.0f, 1.0f);
		IList<SlotVO> rateList = SpecialAbility.Instance.GetNewSlotRationList();
		// Cumulative walk: the roll is compared with each percentage and reduced by it on a miss.
		// With percentages 0.05 and 0.1 and a roll of 0.12, the roll becomes 0.07, which is below
		// 0.1, so the second id fills all three reels.
		foreach(SlotVO item in rateList) {
			if(roll < item.Percentage) {
				resultList.Enqueue(item.Id+","+item.Id+","+item.Id);
				ifSpecial = true;
				break;
			}
			else {
				roll -= item.Percentage;
			}
		}
		
		if(!ifSpecial) {
			int reel1, reel2, reel3;
			// Integer Random.Range excludes the max, so with 10 entries reel1 is 1..4, reel2 1..9
			// and reel3 6..9. Because reel1 and reel3 never overlap, this branch never yields
			// three of a kind.
			reel1 = Random.Range(1, GameConfig.SlotList.Count/2);
			reel2 = Random.Range(1, GameConfig.SlotList.Count);
			reel3 = Random.Range((GameConfig.SlotList.Count/2)+1, GameConfig.SlotList.Count);
			
			resultList.Enqueue(reel1+","+reel2+","+reel3);
		}
	}
	
	public void Play() {
		move = true;
		slotView.Play();
	}

	public void Pause() {
		move = false;
	}
	
	public void SlotBegin() {
		// Ignored unless idle; the handle swings down and springs back after a second.
		if(state == SlotState.Idle) {
			//摇杆动画
			iTween.RotateTo(handleObject, iTween.Hash("rotation", new Vector3(-90, 0, 0), "time", 0.5f));
			iTween.RotateTo(handleObject, iTween.Hash("rotation", new Vector3(0, 0, 0), "time", 0.3f, "delay", 1f));

			
			GetResultFromQueue();
			
			if(slotView != null) {
				slotView.StartSlot(currentResult);
			}
			state = SlotState.Slot;
			Global.UserData.leftSlotTimes --;
			
			UnityFactory.Audio("4_slot_spinning", 1f);
		}
	}
	
	/// <summary>
	/// Rebuilds the queue; the result is always false.
	/// </summary>
	public bool ResetSlotData() {
		bool ifSpecial = false;
		InitData();
		return ifSpecial;
	}
	
	void GetResultFromQueue() {
		if(Global.UserData.userPowerups.triple7 > 0) {
			float random = Random.Range(0.0f, 1.0f);
			// random > 1-rate holds with probability rate; for example, a rate of 0.1 wins on
			// rolls above 0.9.
			if(random > 1-current777Rate) {
				currentResult = "1,1,1";
				current777Rate = Config.SLOT_777_BASE_RATE;
				return;
			}
			current777Rate += Config.SLOT_777_ADD_STEP;
		}
		else {
			current777Rate = Config.SLOT_777_BASE_RATE;
		}
		
		if(Global.UserData.fullPoints >= SpecialAbility.Instance.GetFullPointsOfJackpot()) {
			float random = Random.Range(0.0f, 1.0f);
			if(random > 1-fullCurrent777Rate) {
				currentResult = "1,1,1";
				fullCurrent777Rate = Config.SLOT_FULL_777_BASE_RATE;
				return;
			}
			fullCurrent777Rate += Config.SLOT_FULL_777_ADD_STEP;
		}
		else {
			fullCurrent777Rate = Config.SLOT_FULL_777_BASE_RATE;
		}
		
		// Reached only without a forced win, so a queued result survives forced spins; an empty
		// queue is refilled first.
		if(resultList.Count == 0) {
			InitData();
		}
		currentResult = resultList.Dequeue();
	}
	
	void RefreshData() {
		
	}
	
	void StartSlot() {
		startSlotDel();
	}
	
	void StopSlot(int index) {
		RefreshData();
		
		
		//通知成功，进行动画播放之后的.
		if(stopSlotDel != null) {
			stopSlotDel(currentResult, index);
		}
	}
	
	/// <summary>
	/// Frees the slot for the next SlotBegin and returns the outside handler's answer.
	/// </summary>
	bool SlotOver() {
		state = SlotState.Idle;
		return slotOverDel();
	}
}
