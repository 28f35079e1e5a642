/*
 * Builds a scrolling list of player statistics when the view wakes. Awake calls Init, which sets
 * the title, creates one prefab row per value in InitData and then moves the panel in. Each row is
 * attached to the list's draggable panel so dragging any row scrolls the list. Closing moves the
 * panel out, and only when that tween ends is the GUI controller told the view has closed.
 */
using System;
using UnityEngine;

public class UIDebugView : UIBase
{
	public GameObject scrollListObject;
	
	void Awake(){
		Init ();
	}
	
	public override void Init ()
	{
		base.Init ();
		
		// Init runs from Awake, so the list is filled once and shows the values from when the view
		// was created.
		titleLab.text = Lang.Get("Record");
		
		InitData();
		
		MoveIn ();
	}
	
	private void InitData()
	{
		UIDraggablePanel draggablePanel = scrollListObject.GetComponent<UIDraggablePanel>();
		
		// index spaces the rows 130 units apart, downward from y = 350: row 0 sits at 350, row 1
		// at 220, and the tenth row at -820.
		int index = 0;
		
		GameObject go;
		
		go = ResourceLoader.Instance.Get ("UI/UIDebugItem");
		// Linking the row to the draggable panel lets drags that start on a row scroll the list.
		go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
		go.transform.parent = scrollListObject.transform;
		// Setting position and scale after parenting places the row in the list's local space at
		// unit scale.
		go.transform.localPosition = new Vector3(0, 350 + index * -130f, 0);
		go.transform.localScale = Vector3.one;
		index ++;
		go.GetComponentInChildren<UILabel> ().text = "Total Bullets : " + Global.UserData.totalBullet;
		
		go = ResourceLoader.Instance.Get ("UI/UIDebugItem");
		go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
		go.transform.parent = scrollListObject.transform;
		go.transform.localPosition = new Vector3(0, 350 + index * -130f, 0);
		go.transform.localScale = Vector3.one;
		index ++;
		go.GetComponentInChildren<UILabel> ().text = "Total Miss Bullets : " + Global.UserData.totalMissBullet;
		
		go = ResourceLoader.Instance.Get ("UI/UIDebugItem");
		go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
		go.transform.parent = scrollListObject.transform;
		go.transform.localPosition = new Vector3(0, 350 + index * -130f, 0);
		go.transform.localScale = Vector3.one;
		index ++;
		go.GetComponentInChildren<UILabel> ().text = "Win Coins : " + Global.UserData.earnCoins;
		
		go = ResourceLoader.Instance.Get ("UI/UIDebugItem");
		go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
		go.transform.parent = scrollListObject.transform;
		go.transform.localPosition = new Vector3(0, 350 + index * -130f, 0);
		go.transform.localScale = Vector3.one;
		index ++;
		go.GetComponentInChildren<UILabel> ().text = "Lost Coins : " + Global.UserData.loseCoins;
		
		go = ResourceLoader.Instance.Get ("UI/UIDebugItem");
		go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
		go.transform.parent = scrollListObject.transform;
		go.transform.localPosition = new Vector3(0, 350 + index * -130f, 0);
		go.transform.localScale = Vector3.one;
		index ++;
		go.GetComponentInChildren<UILabel> ().text = "Win Items : " + Global.UserData.earnItems;
		
		go = ResourceLoader.Instance.Get ("UI/UIDebugItem");
		go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
		go.transform.parent = scrollListObject.transform;
		go.transform.localPosition = new Vector3(0, 350 + index * -130f, 0);
		go.transform.localScale = Vector3.one;
		index ++;
		go.GetComponentInChildren<UILabel> ().text = "Lost Items : " + Global.UserData.loseItems;
		
		go = ResourceLoader.Instance.Get ("UI/UIDebugItem");
		go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
		go.transform.parent = scrollListObject.transform;
		go.transform.localPosition = new Vector3(0, 350 + index * -130f, 0);
		go.transform.localScale = Vector3.one;
		index ++;
		go.GetComponentInChildren<UILabel> ().text = "Jackpot TImes : " + Global.UserData.completeJackpot;
		
		go = ResourceLoader.Instance.Get ("UI/UIDebugItem");
		go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
		go.transform.parent = scrollListObject.transform;
		go.transform.localPosition = new Vector3(0, 350 + index * -130f, 0);
		go.transform.localScale = Vector3.one;
		index ++;
		// Time.time is seconds since the app started. Convert.ToInt32 rounds it to whole seconds
		// before it is formatted.
		go.GetComponentInChildren<UILabel> ().text = "Play Time : " + UTime.ConvertInt2ShortTime( Convert.ToInt32(Time.time));
		
		go = ResourceLoader.Instance.Get ("UI/UIDebugItem");
		go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
		go.transform.parent = scrollListObject.transform;
		go.transform.localPosition = new Vector3(0, 350 + index * -130f, 0);
		go.transform.localScale = Vector3.one;
		index ++;
		// Adds the stored online time to this session's running time, so the total includes
		// earlier sessions.
		go.GetComponentInChildren<UILabel> ().text = "Total Play TIme : " + UTime.ConvertInt2ShortTime( Convert.ToInt32(Global.UserData.lastTotalOnlineTime + Time.time));
		
		go = ResourceLoader.Instance.Get ("UI/UIDebugItem");
		go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
		go.transform.parent = scrollListObject.transform;
		go.transform.localPosition = new Vector3(0, 350 + index * -130f, 0);
		go.transform.localScale = Vector3.one;
		index ++;
		// The last row shows the user's uid with no label.
		go.GetComponentInChildren<UILabel> ().text = Global.UserData.uid;
	}
	
	public override void OnCloseTap (){
		base.OnCloseTap ();
		
		// Moving out is started here; the close itself is reported when the tween ends.
		MoveOut();
	}
	
	protected override void OnMoveOutFinish (UITweener tweener)
	{
		base.OnMoveOutFinish (tweener);
		
		// Notifies the controller only after the move-out animation has finished.
		GUIController.Instance.OnDebugClose();
	}
}
