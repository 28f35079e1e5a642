/*
 * Shows a level-up panel. levelNumber must be set before Open, which looks up that level's config,
 * fills the content and moves the panel in. Close runs the stored callback once, clears it and
 * tells the GUI controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILevelupView : UIBase
{
	public GameObject content1Object;
	public GameObject content2Object;
	public UILabel coinLab;
	
	public int levelNumber;
	public GUIController.BtnCallBack callBack;
	
	private LevelVO vo;
	
	
	void Awake(){
		Init ();
	}
	
	public override void Open ()
	{
		base.Open ();
		
		vo = GameConfig.GetLevelById(levelNumber);
		
		SetContent();

		MoveIn ();
	}
	
	public override void Close ()
	{
		base.Close ();
		
		if(callBack != null) {
			callBack(null);
		}
		// Clearing the callback means a later Close does not run it again.
		callBack = null;
		
		GUIController.Instance.OnLevelupClose();
	}
	
	public override void OnCloseTap (){
		base.OnCloseTap ();
		
		MoveOut();
	}
	
	private void SetContent() {
		// Set monster or item
		List<MonsterVO> monsterList = GameConfig.GetMonstersByUnlockLevel(Global.UserData.level);
		if(monsterList != null && monsterList.Count > 0) {
			content1Object.SetActive(true);
			content2Object.SetActive(false);
				
			UISprite monsterSprite = content1Object.transform.FindChild("Monster").GetComponent<UISprite>();
			monsterSprite.spriteName = monsterList[0].Id.ToString();
			monsterSprite.MakePixelPerfect();
			monsterSprite.transform.localScale *= 1 / Global.pictureQuality;
		} else if(vo.rewardItem > 0) {
			content1Object.SetActive(false);
			content2Object.SetActive(true);
				
			UISprite itemSprite = content2Object.transform.FindChild("Item").GetComponent<UISprite>();
			itemSprite.spriteName = vo.rewardItem.ToString();
		}
		
		// The coin reward label is set in every case.
		coinLab.text = vo.rewardCoints.ToString();
	}
}
