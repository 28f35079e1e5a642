/*
 * Runs the jackpot wheel, which slides in and waits for a tap as soon as it wakes. A tap swaps the
 * idle spin art for the clicked art, unhooks the button and, after 0.3 seconds, starts OnSpin.
 * OnSpin spins freely for three seconds, then tweens the dial to a weighted pick from
 * GameConfig.JackpotList. The clicked art falls away and the panel moves out, and the chosen index
 * is reported when the body's move-out ends.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIJackpotVIew : UIBase {
	public GameObject jackpotObject;
	public GameObject dialObject;
	public GameObject spinObject;
	public GameObject spinIdleObject;
	public GameObject spinClickObject;
	
	private float coinTime;
	/// <summary>
	/// -1 until a spin lands, so closing before a result reports -1.
	/// </summary>
	private int reward;
	private bool clicked;
	private bool resultRotate;
	
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();
		
		reward = -1;
		
		AddButtonMessage(spinObject, "Spin");
		jackpotObject.SetActive(true);
		
		MoveIn(gameObject);
		
		spinClickObject.SetActive(false);
	}
	
	
	protected override void Update ()
	{
		base.Update ();
		
		// Keeps the clicked art turned the same way as the dial on every frame.
		spinClickObject.transform.localRotation = dialObject.transform.localRotation;
		
		if(jackpotObject.activeSelf && clicked && !resultRotate) {
			dialObject.transform.Rotate(new Vector3(0, 0, -360 * Time.deltaTime * 3));
		}
	}
	
	private void Spin() {
		spinIdleObject.SetActive(false);
		spinClickObject.SetActive(true);
		spinObject.GetComponent<UIButton>().tweenTarget = spinClickObject;

		RemoveButtonMessage(spinObject);
		
		Invoke("DelaySpin", 0.3f);
		
		// Audio
		UnityFactory.Audio("50_WomanClick");
	}
	
	private void DelaySpin() {
		StartCoroutine(OnSpin());
		
		// Audio
		UnityFactory.Audio("25_Jackpot spin");
	}
	
	private IEnumerator OnSpin() {
		if(!clicked) {
			clicked = true;
			yield return new WaitForSeconds(3.0f);
			
			resultRotate = true;
			
			dialObject.transform.rotation = Quaternion.Euler(Vector3.zero);
			float ranFlt = UnityEngine.Random.Range(0.0f,1.0f);
			double total = 0;
			// Same cumulative pick as the daily wheel: the first entry whose running rate total
			// passes ranFlt wins, and index stays 0 if none does.
			int index = 0;
			for (int i=0; i < GameConfig.JackpotList.Count; i++)
			{
				total += GameConfig.JackpotList[i].Rate;
				if(total  > ranFlt)
				{
					index = i;
					break;
				}
			}
			
			
			iTween.RotateTo(dialObject, iTween.Hash("rotation", (-new Vector3(0, 0, 360) * 5) - new Vector3(0, 0, (8 - index) * 45), "time", 5.0f));
			yield return new WaitForSeconds(5.0f);
			
			reward = index;
			
			// Drops the clicked art to y = -800 over 2 seconds; the 3.8 second wait lets it finish
			// before the panel moves out.
			TweenPosition tp = spinClickObject.AddComponent<TweenPosition>();
			tp.to = new Vector3(0, -800, 0);
			tp.duration = 2.0f;
			
			UnityFactory.Audio("49_Womandrop");
			
			yield return new WaitForSeconds(3.8f);
			
			spinClickObject.SetActive(false);
			
			MoveOut();
		}
	}

	protected override void OnMoveOutFinish (UITweener tweener)
	{
		// Move-out tweens of different objects all arrive here. A jackpotObject tween hides that
		// object, a bodyObject tween reports the reward, and any other tween is ignored.
		if(tweener.gameObject == jackpotObject) {
			base.OnMoveOutFinish (tweener);
			
			jackpotObject.SetActive(false);
		} else if(tweener.gameObject == bodyObject) {
			GUIController.Instance.OnJackpotClose(reward);
		}
	}
}
