/*
 * Sets up one scroll-list item. InitItem sizes a box collider to the item, adds drag support,
 * optionally parents the item to a container and resets its scale, then calls the OnInitItem hook
 * for subclasses.
 */
using UnityEngine;

public class GUIBaseScrollItem : GUIBaseAsset 
{
	public int itemId;
	protected BoxCollider _hitTarget;
	protected Vector3 _itemSize;
	protected UIButtonMessage _buttonListener;
	protected UIDragPanelContents _dragContent;

	public GUIBaseScrollItem ()
	{

	}

	public void InitItem(Vector2 itemSize)
	{
		InitItem(itemSize, null);
	}

	public void InitItem(Vector2 itemSize, Transform container)
	{
		_itemSize = new Vector3(itemSize.x, itemSize.y, 1.0f);

		// An existing collider on this object or any child is reused; otherwise one is added. Its
		// size takes z = 1, so itemSize (120, 40) gives (120, 40, 1).
		_hitTarget = gameObject.GetComponentInChildren<BoxCollider>();
		if (_hitTarget == null)
		{
			_hitTarget = gameObject.AddComponent<BoxCollider>();
			_hitTarget.transform.parent = gameObject.transform;
		}
		else
		{
			Debug.Log("Find HitTarget: " + _hitTarget.size);
		}
		_hitTarget.size = _itemSize;
		
		_dragContent = gameObject.AddComponent<UIDragPanelContents>();

		if (container != null)
		{
			gameObject.transform.parent = container;
		}
		gameObject.transform.localScale = Vector3.one;
		
		OnInitItem();
	}

	public void SetButtonListener(GameObject target, string functionName)
	{
		// The message component is added once; later calls only change its target and method.
		if( _buttonListener == null)
		{
			_buttonListener = gameObject.AddComponent<UIButtonMessage>();
		}
		
		_buttonListener.target = target;
		_buttonListener.functionName = functionName;
	}

	protected virtual void OnInitItem()
	{

	}
}
