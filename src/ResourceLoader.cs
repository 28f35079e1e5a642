using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's prefab loader: instances of the prefabs under Resources/Prefab (through ResManager), with a pool of given-back instances.
/// </summary>
public class ResourceLoader
{
	private static ResourceLoader instance;

	public static ResourceLoader Instance
	{
		get
		{
			if (instance == null)
				instance = new ResourceLoader();
			return instance;
		}
	}

	/// <summary>
	/// Instances given back with Push, by object name.
	/// </summary>
	private Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

	public GameObject Get(string path)
	{
		return Get(path, false);
	}

	/// <summary>
	/// A new instance is named path with '/' as '_'; with useCache a live pooled instance of that name is
	/// handed out again first.
	/// </summary>
	public GameObject Get(string path, bool useCache)
	{
		string name = path.Replace("/", "_");
		List<GameObject> list;
		if (useCache && pool.TryGetValue(name, out list))
		{
			while (list.Count > 0)
			{
				GameObject pooled = list[0];
				list.RemoveAt(0);
				if (pooled != null)
				{
					pooled.SetActive(true);
					return pooled;
				}
			}
		}

		Object prototype = ResManager.getObject(path.StartsWith("Prefab/") ? path : "Prefab/" + path);
		if (prototype == null)
			return null;
		GameObject go = Object.Instantiate(prototype) as GameObject;
		go.name = name;
		return go;
	}

	public void Push(GameObject obj)
	{
		obj.SetActive(false);
		List<GameObject> list;
		if (!pool.TryGetValue(obj.name, out list))
			pool[obj.name] = list = new List<GameObject>();
		if (!list.Contains(obj))
			list.Add(obj);
	}

	public void Pull(GameObject obj)
	{
		List<GameObject> list;
		if (pool.TryGetValue(obj.name, out list))
			list.Remove(obj);
		obj.SetActive(true);
	}
}
