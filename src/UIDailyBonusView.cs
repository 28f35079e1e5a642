/*
 * Holds the parts of a daily bonus panel: a no-argument callback delegate, its own GameObject and
 * Transform, a slider with old and new values, a button, a sprite and a reward transform. Its
 * Awake, click, open and close methods do no work.
 */
using UnityEngine;
using System.Collections;

public class UIDailyBonusView : UBehaviour
{
	public delegate void OnDailyBonusDelegate();
	public OnDailyBonusDelegate dailyBonusDel;
	
	public GameObject myGameObject;
	public Transform myTransform;
	
	private Transform content;
	private UISlider slider;
	private UIButton setBtn;
	
	private UISprite txt;
	private Transform reward;
	
	private UIButton close;
	
	private float oldSliderValue;
	private float newSliderValue;
	
	void Awake(){
	}
	
	private void OnClickGetBtn(){
	}
	
	/// <summary>
	/// Waits a single frame and then ends.
	/// </summary>
	IEnumerator OnOpen(){
		yield return null;
		
	}
	
	public void Open(){
	}
	
	public void OnClose(){
	}
	
	public void OnClickClose(){
	}
}
