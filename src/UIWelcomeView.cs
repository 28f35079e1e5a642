/*
 * Fills four welcome labels by replacing %num% in their text and then slides in. count1 and count4
 * appear as whole numbers, and count2 and count3 are divided by 60 and shown with one decimal.
 * Closing calls the optional callback with null and notifies GUIController.
 */
using UnityEngine;

public class UIWelcomeView : UIBase {	
	public UILabel info1;
	public UILabel info2;
	public UILabel info3;
	public UILabel info4;

	public int count1;
	public int count2;
	public int count3;
	public int count4;

	public GUIController.BtnCallBack callback;
	
	
	void Awake()
	{
		Init();	
	}
	
    /** 初始化
     */
	public override void Init()
	{
		base.Init();
	}
	
    /** 点击关闭界面
     */
	public override void OnCloseTap()
	{
		base.OnCloseTap();
		MoveOut();
	}
	
    /** 展示新界面
     */
	public override void Open()
	{
		base.Open();
        //如果没有可恢复的金币并且用户金币已达到恢复上限
		if( count1 == 0 && Global.UserData.coin >= count4 )
		{
			info1.text = "You already have more coins than the Coin Regeneration Limit";
		}
		else
		{
			info1.text = info1.text.Replace("%num%", count1.ToString() );
		}
		
		// For example, a count2 of 90 is shown as 1.5.
		info2.text = info2.text.Replace("%num%", (count2/60f).ToString("0.0") );
		info3.text = info3.text.Replace("%num%", (count3/60f).ToString("0.0") );
		info4.text = info4.text.Replace("%num%", count4.ToString() );
		
		MoveIn();
	}
	
    /** 关闭界面
     */
	public override void Close()
	{
		base.Close();
		
		if( callback != null )
			callback(null);

        //通知欢迎界面已关闭
		GUIController.Instance.OnWelcomeClose();
	}
}
