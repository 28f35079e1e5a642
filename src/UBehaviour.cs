/*
 * Base MonoBehaviour that caches transform and gameObject, adds coordinate shortcuts, logs
 * formatted lines and moves objects in and out of the ResourceLoader cache. For events, each
 * instance registers itself with the static EventManager per event name and keeps its own
 * name-to-callback map. EventManager.SendEvent calls HandleEvent on each listener, and HandleEvent
 * passes the event's data to the callback stored for that name.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class UBehaviour : MonoBehaviour
{
	#region 成员
	[HideInInspector]
	public bool isUse;
	
	[HideInInspector]
	public Vector3 initPosition;

	/// <summary>
	/// Static, so one list is shared by all instances; it is created on first use by GetLogList or
	/// Log.
	/// </summary>
	private static List<string> loglist;

	/// <summary>
	/// 维护对应本对象接收的事件的回调函数
	/// </summary>
	private Dictionary<string, eventCallback> callBackList;

	#endregion


	#region 事件回调声明
	protected delegate void eventCallback(object data);
	#endregion
	
	
	#region Transform实例
	private Transform uTransform;
	/// <summary>
	/// The engine Transform is read once and then kept in uTransform for later reads.
	/// </summary>
	public new Transform transform
	{
		get
		{
			if (uTransform == null)
			{
				uTransform = base.transform;
			}
			return uTransform;
		}
	}
	#endregion
	
	
	#region GameObject实例
	public UnityEngine.GameObject gameObject
	{
		get
		{
			if (uGameObject == null)
			{
				uGameObject = base.gameObject;
			}
			return uGameObject;
		}
	}
	
	private GameObject uGameObject;
	#endregion
	
	
	#region 世界坐标
	public float x
	{
		get
		{
			return transform.position.x;
		}
		set
		{
			// Each axis setter rebuilds the whole vector and keeps the other two axes, because
			// Vector3 is a struct and one component of transform.position cannot be assigned on
			// its own. The local and SetX-style members below follow the same pattern.
			transform.position = new Vector3(value, transform.position.y, transform.position.z);
		}
	}
	
	public float y
	{
		get
		{
			return transform.position.y;
		}
		set
		{
			transform.position = new Vector3(transform.position.x, value, transform.position.z);
		}
	}
	
	public float z
	{
		get
		{
			return transform.position.z;
		}
		set
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, value);
		}
	}
	#endregion


	#region 本地坐标
	public float localx
	{
		get
		{
			return transform.localPosition.x;
		}
		set
		{
			transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
		}
	}

	public float localy
	{
		get
		{
			return transform.localPosition.y;
		}
		set
		{
			transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
		}
	}

	public float localz
	{
		get
		{
			return transform.localPosition.z;
		}
		set
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value);
		}
	}
	#endregion


	#region 指定对象设置坐标
	public void SetX(UnityEngine.GameObject obj, float value)
	{
		obj.transform.position = new Vector3(value, obj.transform.position.y, obj.transform.position.z);
	}
	
	public void SetY(UnityEngine.GameObject obj, float value)
	{
		obj.transform.position = new Vector3(obj.transform.position.x, value, obj.transform.position.z);
		
	}
	
	public void SetZ(UnityEngine.GameObject obj, float value)
	{
		obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, value);
	}
	
	public void SetLocalX(UnityEngine.GameObject obj, float value)
	{
		obj.transform.localPosition = new Vector3(value, obj.transform.localPosition.y, obj.transform.localPosition.z);
	}

	public void SetLocalY(UnityEngine.GameObject obj, float value)
	{
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, value, obj.transform.localPosition.z);
	}

	public void SetLocalZ(UnityEngine.GameObject obj, float value)
	{
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, value);
	}
	#endregion


	#region 通过资源管理器创建对象
	protected GameObject CreateGameObject(string name)
	{
		return ResourceLoader.Instance.Get(name);
	}
	#endregion


	#region 对象间事件响应
	protected bool SendEvent(string eventName)
	{
		return SendEvent(eventName, null);
	}
	
	/// <summary>
	/// 封装基础父类中将对象自身作为Actor发送事件的方法，传入其他对象
	/// 作为Actor发送事件的方法
	/// </summary>
	/// <param name='eventName'>
	/// Event name.
	/// 事件名
	/// </param>
	/// <param name='value'>
	/// Value.
	/// 事件附带数据
	/// </param>
	protected bool SendEvent(string eventName, object value)
	{
		// Dispatch runs synchronously, so it returns after every live listener has handled the
		// event. It returns false when the name has no entry in EventManager's table.
		return EventManager.SendEvent(new GameEvent(eventName, value));
	}
	
	/// <summary>
	/// 收听调用者需要响应的事件
	/// </summary>
	/// <param name='eventName'>
	/// Event name.
	/// 需要响应的事件名
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	protected bool AddListener(string eventName, eventCallback callback)
	{
		if (callBackList == null)
			callBackList = new Dictionary<string, eventCallback>();
		// Only the first callback for a name is kept. A later callback for the same name is
		// ignored, and a null callback stores nothing but still registers the object with
		// EventManager.
		if (!callBackList.ContainsKey(eventName) && callback != null)
		{
			callBackList.Add(eventName, callback);
		}
		
		// The result comes from EventManager and is false when this object is already listed for
		// the name.
		return EventManager.AddListener(this, eventName);
	}
	
	/// <summary>
	/// 取消收听调用者需要响应的事件
	/// </summary>
	/// <param name='eventName'>
	/// Event name.
	/// 需要响应的事件名
	/// </param>
	protected bool RemoveListener(string eventName)
	{
		if (callBackList == null)
			callBackList = new Dictionary<string, eventCallback>();
		if (callBackList.ContainsKey(eventName))
		{
			callBackList.Remove(eventName);
		}
		return EventManager.RemoveListener(this, eventName);
	}
	
	/// <summary>
	/// 响应事件
	/// </summary>
	/// <param name='evt'>
	/// Evt.
	/// 事件实例
	/// </param>
	public bool HandleEvent(IEvent evt)
	{
		// The callback stored for the event's name gets the event's data, and events with no
		// stored callback are ignored. The result is false either way.
		if (callBackList.ContainsKey (evt.GetEventName ()))
		{
			callBackList[evt.GetEventName()](evt.GetEventInfo());
		}
		return false;
	}

	#endregion


	#region 对象调试日志
	protected List<string> GetLogList()
	{
		if(loglist == null)
			loglist = new List<string>();

		return loglist;
	}

	/// <summary>
	/// Builds a line of bracketed fields: type, short local time, title, and info. It writes the
	/// line to the Unity console at the matching level and appends it to the shared list, so
	/// Log("net", "ok") yields the Log and time fields followed by " [ title : net ]  [ info : ok ]
	/// ".
	/// </summary>
	protected void Log(object title, object info, LogType type)
	{
		StringBuilder sb = new StringBuilder();
		
		#region 日志类型
		sb.Append(" [ ");
		sb.Append(type);
		sb.Append(" ] ");
		#endregion
		
		#region 当前时间
		sb.Append(" [ ");
		sb.Append(DateTime.Now.ToShortTimeString());
		sb.Append(" ] ");
		#endregion
		
		#region 标题信息
		// The single-argument overloads pass string.Empty, so their lines have no title field.
		if(!string.IsNullOrEmpty(title.ToString()))
		{
			sb.Append(" [ ");
			sb.Append("title : ");
			sb.Append(title);
			sb.Append(" ] ");
		}
		#endregion
		
		#region 对象日志信息
		sb.Append(" [ ");
		sb.Append("info : ");
		sb.Append(info.ToString());
		sb.Append(" ] ");
		#endregion
		
		switch(type)
		{
			case LogType.Log 	: Debug.Log(sb.ToString()); 			break;
			case LogType.Warning: Debug.LogWarning(sb.ToString()); 		break;
			case LogType.Error	: Debug.LogError(sb.ToString());		break;
		}

		if(loglist == null)
			loglist = new List<string>();
		loglist.Add (sb.ToString ());
	}
	
	protected void Log(object info)
	{
		Log(string.Empty, info, LogType.Log);
	}

	protected void Log(object title, object info)
	{
		Log(title, info, LogType.Log);
	}

	protected void Warning(object info)
	{
		Log(string.Empty, info, LogType.Warning);
	}

	protected void Warning(object title, object info)
	{
		Log(title, info, LogType.Warning);
	}

	protected void Error(object info)
	{
		Log(string.Empty, info, LogType.Error);
	}

	protected void Error(object title, object info)
	{
		Log(title, info, LogType.Error);
	}

	public enum LogType
	{
		Log = 0, 
		Warning = 1,
		Error = 2,
	}
	#endregion


	#region 对象通用实现
	public virtual void Init()
	{
		initPosition = transform.position;
	}

	public void PullFromCache()
	{
		// isUse is true while the object is out of the cache and false after PushToCache.
		ResourceLoader.Instance.Pull(this.gameObject);
		this.isUse = true;
	}
	
	public void PushToCache()
	{
		ResourceLoader.Instance.Push(this.gameObject);
		this.isUse = false;
	}
	
	#endregion
}
