/*
 * Finds or builds the shared UI root and keeps a pool of UI screens. Add reuses a cached screen
 * whose key equals the path with slashes replaced by underscores, or loads a new one, then parents
 * it under Anchor/Active or the root camera. ToCache moves a screen under Anchor/Cache, hides it
 * and records it in cacheTable by its object name; Remove and RemoveAll destroy cached children
 * and drop their entries. Reuse therefore works only when a screen's name equals its converted
 * path, e.g. UI_UIMenu for UI/UIMenu.
 */
using UnityEngine;
using System.Collections;

public class UIGameRoot : UBehaviour {

    public static Hashtable cacheTable;
	
	private static Transform Root() 
	{
		// If neither a root nor a GUI camera exists, the root prefab is loaded, parked at (1000,
		// 1000, 1000) at unit scale, and its first child's Camera is stored. Otherwise the
		// existing camera's parent becomes the root. Every caller receives the root's first child,
		// under which the anchors live.
		if (Global.GameUIRoot == null)
		{
			if(Global.GUICamera == null)
			{
				Global.GameUIRoot = ResourceLoader.Instance.Get("General/UI Root (2D) UI");
				Global.GameUIRoot.transform.parent = null;
				Global.GameUIRoot.transform.localPosition = new Vector3(1000f, 1000f, 1000f);
				Global.GameUIRoot.transform.localScale = Vector3.one;
				Global.GUICamera = Global.GameUIRoot.transform.GetChild(0).GetComponent<Camera>();
			}
			else
			{
				Global.GameUIRoot = Global.GUICamera.transform.parent.gameObject;
			}
		}
		return Global.GameUIRoot.transform.GetChild(0);
	} 
	
	private static Transform Cache() 
	{
		return Root().FindChild("Anchor/Cache");
	}
	
	private static Transform Active() 
	{
		return Root().FindChild("Anchor/Active");
	}

	public static GameObject Get(string name) 
	{
		Transform trans = Root().FindChild(name);
		if (trans != null)
		{
			return trans.gameObject;
		}
		return null;
	}

	public static GameObject Add(string name) 
	{
		return Add(name, true);
	}

	public static GameObject Add(string name, bool inDefaultAnchor) 
	{
		GameObject go = null;

        if (cacheTable == null)
        {
            cacheTable = new Hashtable();
        }

        // Each entry removed during the loop is followed at once by break, so the enumeration
        // never continues after the table changes.
        foreach (DictionaryEntry item in cacheTable)
        {
            if (item.Key.ToString() == name.Replace("/", "_"))
            {
                go = item.Value as GameObject;
                go.SetActive(true);
                UIGameRoot.cacheTable.Remove(item.Key);
                break;
            }
        }

        if (go == null)
        {
		    go = ResourceLoader.Instance.Get(name);
        }

		if (go != null)
		{
			// Every added screen gets a UIPanel if it lacks one.
			if (go.GetComponent<UIPanel>() == null) {
				go.AddComponent<UIPanel>();
			}
			if (inDefaultAnchor) {
				go.transform.parent = Active();
			} else {
				go.transform.parent = Root();
			}
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	public static void ToCache(GameObject obj) 
	{
		// cacheTable is created by Add, so Add must have run first. Hashtable.Add throws if an
		// object with the same name is already cached.
		obj.transform.parent = Cache();
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localPosition = Vector3.zero;

        cacheTable.Add(obj.name, obj);

        obj.SetActive(false);
	}

	/// <summary>
	/// Destroys the cached child and drops its cacheTable entry.
	/// </summary>
	public static void Remove(string name) 
	{
		// Acts only when a cached child with that name exists; the same name is used as the table
		// key.
		Transform trans = Cache().FindChild(name);
		if (trans != null)
		{
			cacheTable.Remove(name);
			GameObject.Destroy(trans.gameObject);
		}
	}
	
	public static void RemoveAll() 
	{
		Transform trans = Cache();
		int count = trans.childCount;
		// Walks children from last to first, dropping each name from cacheTable and destroying the
		// object.
		for (int i = count - 1;i >= 0;i--)
		{
			cacheTable.Remove(trans.GetChild(i).name);
			GameObject.Destroy(trans.GetChild(i).gameObject);
		}
	}
	
	public static void PreLoad(string name) 
	{
		// Loads or reuses the screen through Add, then parks it in the cache hidden, ready for the
		// next Add of the same path.
		GameObject obj = Add(name);
		ToCache(obj);
	}
	
	public static void PreLoad() 
	{
		PreLoad("UI/UIMenu");
		PreLoad("UI/UIShop");
        PreLoad("UI/UIPowerup");
		PreLoad("UI/UILevelup");
		PreLoad("UI/UIAlert");
		PreLoad("UI/UIConfirm");
		PreLoad("UI/UIDailyFortune");
		PreLoad("UI/UIItemGet");
		PreLoad("UI/UINotifyCheck");
		PreLoad("UI/UIOutOfCoin");
	}
}
