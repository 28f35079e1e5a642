/*
 * Steps through GameConfig.helpList one entry per Next tap, alternating between two content
 * panels. The old panel slides out to x 1000 while the other panel, filled with the next entry's
 * icon and text, slides in from x -1000. The Next button is unbound during the transition and
 * bound again when the slide-in finishes, so a tap cannot advance during the animation. After the
 * last entry, the screen slides out, sends tutorial_complete and destroys itself.
 */
using UnityEngine;

public class UITutorial : UIBase {
	public GameObject content1Object;
	public GameObject content2Object;
	public GameObject nextObject;
	
	private int index = 0;
	private GameObject currentContent;
	
	void Awake(){
		Init();
	}
	
    /** 初始化界面
     */
	public override void Init(){
		base.Init();
		index = 0;
		currentContent = content1Object;
		AddButtonMessage(nextObject,"OnNextTap");
		BindData();	
		
		MoveIn();	
	}
	
    /** 绑定教学数据
     */
	private void BindData(){
        //获取上一层的ICON,和说明文本
		UISprite icon = currentContent.transform.FindChild("Icon").GetComponent<UISprite>();
		UILabel infoLab = currentContent.transform.FindChild("Info").GetComponent<UILabel>();
		
		HelpVO vo = GameConfig.helpList[index];
		icon.spriteName = vo.Id.ToString();
		icon.MakePixelPerfect();
		// Scales the pixel-perfect size by the inverse of picture quality; e.g. a quality of 0.5
		// doubles the icon's scale.
		icon.transform.localScale *= 1.0f/Global.pictureQuality;
		infoLab.text = vo.Info;
	}
	
	private void OnNextTap(){
		RemoveButtonMessage(nextObject);
		// On the last entry the button stays unbound, because only a finished slide-in binds it
		// again.
		if(index == GameConfig.helpList.Count-1){
			MoveOut();
		}else{
			index++;
			OldContentMoveOut();
			if(currentContent == content1Object){
				currentContent = content2Object;
			}else{
				currentContent = content1Object;
			}
			BindData();
			NewContentMoveIn();
		}
	}
	
	private void OldContentMoveOut(){
		TweenPosition tp = currentContent.AddComponent<TweenPosition>();
		tp.to = new Vector3(1000,0,0);
		tp.duration = 0.5f;
		tp.onFinished = OnContentMoveoutFinish;
	}
	
	private void OnContentMoveoutFinish(UITweener tweener){
		// Removing the finished tween lets the next transition add a fresh TweenPosition to the
		// same panel.
		Destroy(tweener);	
	}
	
	private void NewContentMoveIn(){
		TweenPosition tp = currentContent.AddComponent<TweenPosition>();
		tp.from = new Vector3(-1000,0,0);
		tp.duration = 0.5f;
		tp.onFinished = OnContentMoveInFinish;
	}
	
	private void OnContentMoveInFinish(UITweener tweener){
		Destroy(tweener);
		AddButtonMessage(nextObject,"OnNextTap");
	}
	
	protected override void OnMoveOutFinish (UITweener tweener)
	{
		base.OnMoveOutFinish(tweener);
		SendEvent("tutorial_complete");
		Destroy(gameObject);
	}	
}
