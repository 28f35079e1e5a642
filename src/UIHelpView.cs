/*
 * Builds one scrolling help row per entry in GameConfig.helpList when the view wakes, then moves
 * the panel in. Each row shows an icon named by the entry's Id and its text. Closing moves the
 * panel out, and the GUI controller hears of the close only after that tween ends.
 */
using UnityEngine;

public class UIHelpView : UIBase
{
	public GameObject scrollListObject;
	
	void Awake(){
		Init ();
	}
	
	public override void Init ()
	{
		base.Init ();
		
		titleLab.text = Lang.Get("Help");
		
		InitItem();
		
		MoveIn ();
	}
	
	private void InitItem()
	{
		UIDraggablePanel draggablePanel = scrollListObject.GetComponent<UIDraggablePanel>();
		
		for (int i=0; i<GameConfig.helpList.Count; i++) {
			HelpVO helpVo = GameConfig.helpList[i];
			
			GameObject go = ResourceLoader.Instance.Get("UI/UIHelpItem");
			go.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
			go.transform.parent = scrollListObject.transform;
			// Rows are 420 units apart going down from y = 160: the third row (i = 2) sits at
			// -680.
			go.transform.localPosition = new Vector3(0, 160 + i * -420f, 0);
			go.transform.localScale = UnityEngine.Vector3.one;
			
			// Icon
			GameObject icon = go.transform.FindChild("Icon").gameObject;
			icon.GetComponent<UISprite>().spriteName = helpVo.Id.ToString();
			icon.GetComponent<UISprite>().MakePixelPerfect();
			
			// MakePixelPerfect sizes the icon to its sprite first; dividing by pictureQuality
			// scales it back, so a quality of 2 halves it.
			icon.transform.localScale *= 1 / Global.pictureQuality;
			
			// Info
			GameObject info = go.transform.FindChild("Info").gameObject;
			info.GetComponent<UILabel>().text = helpVo.Info;
		}
	}
	
	public override void OnCloseTap (){
		base.OnCloseTap ();
		
		MoveOut();
	}
	
	protected override void OnMoveOutFinish (UITweener tweener)
	{
		base.OnMoveOutFinish (tweener);
		
		GUIController.Instance.OnHelpClose();
	}
}
