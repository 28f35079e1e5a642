/*
 * Base panel that shows and hides by switching its own GameObject on and off. It also wires child
 * widgets so that their button and popup-list messages reach this panel's GameObject by method
 * name. Every BindButtonEvent overload, whether given a child path, a Transform or a GameObject,
 * ends in the GameObject form, and the two-argument forms use the OnClick trigger.
 */
using UnityEngine;

/// <summary>
/// Gui 面板基础
/// </summary>
public class GUIBasePanel : GUIBaseAsset 
{
	public GUIBasePanel()
	{
		
	}
	
	/// <summary>
	/// 显示面板
	/// </summary>
	public override void Show()
	{
		this.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// 隐藏面板
	/// </summary>
	public override void Hide()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 绑定按钮点击事件。
	/// 将事件方法的关联只设在一个对象上，方法系统统一发送。
	/// </summary>
	/// <param name='target'>
	/// Target.
	/// 绑定目标
	/// </param>
	/// <param name='functionName'>
	/// Function name.
	/// 对应子组件的方法名
	/// </param>
	protected void BindButtonEvent(GameObject target, string functionName, UIButtonMessage.Trigger trigger)
	{		
		target.AddComponent<UIButtonMessage>();
		
		UIButtonMessage buttonMsg = target.GetComponent<UIButtonMessage>();
		// Messages go to this panel's GameObject, so the method named by functionName must exist
		// on a component of that object.
		buttonMsg.target = this.gameObject;
		buttonMsg.functionName = functionName;
		buttonMsg.trigger = trigger;
	}
	
	protected void BindButtonEvent(GameObject target, string functionName)
	{
		BindButtonEvent(target, functionName, UIButtonMessage.Trigger.OnClick);
	}

	protected void BindButtonEvent(string name, string functionName)
	{
		BindButtonEvent(name, functionName, UIButtonMessage.Trigger.OnClick);
	}

	/// <summary>
	/// name is a child path resolved under this panel through GetChildAsset; if no such child
	/// exists, nothing is bound and a log line is written.
	/// </summary>
	protected void BindButtonEvent(string name, string functionName, UIButtonMessage.Trigger trigger)
	{
		Transform button = GetChildAsset(name);
		if(button != null)
		{
			GameObject target = button.gameObject;
			BindButtonEvent(target, functionName, trigger);
		}
		else
		{
			Debug.Log("Can't Find Button: " + name);
		}
	}

	protected void BindButtonEvent(Transform target, string functionName, UIButtonMessage.Trigger trigger)
	{
		BindButtonEvent(target.gameObject, functionName, trigger);
	}
	
	protected void BindButtonEvent(Transform target, string functionName)
	{
		BindButtonEvent(target, functionName, UIButtonMessage.Trigger.OnClick);
	}

	protected UIPopupList BindPopListEvent(string name, string functionName)
	{
		// The component is fetched by its type name under the child path, and the as-cast yields
		// null when either is missing; the caller gets that null back.
		UIPopupList popList = GetChildComponent(name, "UIPopupList") as UIPopupList;
		if(popList != null)
		{
			popList.eventReceiver = this.gameObject;
			popList.functionName = functionName;
		}
		else
		{
			Debug.Log("Can't Find Button: " + name);
		}

		return popList;
	}
}
