using UnityEngine;

/// <summary>
/// Gui 基础接口
/// </summary>
public class GUIBaseAsset : UBehaviour 
{
	public GUIBaseAsset()
	{
		
	}
	
	public virtual void Show()
	{
		
	}
	
	public virtual void Hide()
	{
		
	}
	
	/// <summary>
	/// 获得子组件
	/// </summary>
	public Transform GetChildAsset(string path)
	{
		// The path is relative to this object and may name nested children separated by "/".
		// Returns null when no child matches.
		return this.gameObject.transform.FindChild(path);
	}
	
	/// <summary>
	/// Gets the child component.
	/// </summary>
	/// <returns>
	/// The child component.
	/// </returns>
	/// <param name='path'>
	/// 路径.
	/// </param>
	/// <param name='type'>
	/// 类型.
	/// </param>
	public Component GetChildComponent(string path, string type)
	{
		// Returns null when the child is missing, which is logged, or when it lacks the named
		// component, which is not logged.
		Transform child = GetChildAsset(path);
		if(child != null)
		{
			return child.GetComponent(type);
		}
		
		Debug.LogWarning("Can't find child with name: " + path);
		return null;
	}
}
