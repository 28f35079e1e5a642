using UnityEngine;
using System.Collections;

/// <summary>
/// 事件管理器。
/// </summary>
public static class EventManager 
{
	/// <summary>
	/// 维护事件-响应者列表的Hash表
	/// </summary>
	static Hashtable listenerTable = new Hashtable();
	
	/// <summary>
	/// 收听，通过调用此方法把actor加入收听它发出的某个事件的列表
	/// </summary>
	/// <param name='listener'>
	/// Listener.
	/// </param>
	/// <param name='eventName'>
	/// Event name.
	/// </param>
	public static bool AddListener(UBehaviour listener, string eventName)
	{
		// A null listener or event name is logged and refused with false, and nothing is
		// registered.
		if(listener==null || eventName==null)
		{
			Debug.Log("Event Manager: AddListener failed due to no listener or event name specified.");
			return false;
		}
		
		if(!listenerTable.ContainsKey(eventName))
			listenerTable.Add(eventName, new ArrayList());
		 
		ArrayList listeners = (ArrayList)listenerTable[eventName];
		
		// A listener is kept at most once per event, so a repeat registration returns false.
		if(listeners.Contains(listener))
		{
			Debug.Log("Event Manager: Listener: " + listener.GetType().ToString() + " is already in list for event: " + eventName);
			return false;
		}
		 
		listeners.Add(listener);
		 
		return true;
	}
	
	/// <summary>
	/// 取消收听，取消收听事件的actor
	/// </summary>
	/// <param name='listener'>
	/// Listener.
	/// </param>
	/// <param name='eventName'>
	/// Event name.
	/// </param>
	public static bool RemoveListener(UBehaviour listener, string eventName)
	{
		// Null input and unknown event names both return true, so a true result does not mean
		// anything was removed.
		if(listener==null || eventName==null)
		{
			Debug.Log("Event Manager: AddListener failed due to no listener or event name specified.");
			return true;
		}
		
		if(!listenerTable.ContainsKey(eventName))
			return true;
			
		ArrayList listeners = (ArrayList)listenerTable[eventName];
		
		if(listeners.Contains(listener))
			listeners.Remove(listener);
		
		return true;
	}
	 
	/// <summary>
	/// 发送事件
	/// </summary>
	/// <param name='evt'>
	/// Evt.
	/// </param>
	public static bool SendEvent(IEvent evt)
	{
		string eventName = evt.GetEventName();
		
		// Returns false when nobody has ever registered for this name.
		if(!listenerTable.ContainsKey(eventName))
		{
			Debug.Log("Event Manager: Event \"" + eventName + "\" triggered has no listeners!");
			return false;
		}
		
		ArrayList listeners = (ArrayList)listenerTable[eventName];
		
		// After dispatch the event's list is replaced by the listeners that were still alive, so
		// destroyed ones are dropped here. Handlers must not add or remove listeners for this same
		// event while it is being sent, because the list is being enumerated.
		ArrayList liveListeners = new ArrayList();
		
		foreach(UBehaviour listener in listeners)
		{
			// Unity's overridden equality makes a destroyed object compare equal to null.
			if(listener.Equals(null)) //check that this listener hasn't been destroyed
				continue;
				
			listener.HandleEvent(evt);
			
			liveListeners.Add(listener);
		}
		
		listenerTable[eventName] = liveListeners;
		
		return true;
	}
}
