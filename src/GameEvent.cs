/*
 * Name-plus-data event whose IEvent members are explicit, so they are reachable only through an
 * IEvent reference.
 */
using UnityEngine;

public class GameEvent : IEvent
{
	private string name;
	private object data;
	
	public GameEvent(string name, object data)
	{
		this.name = name;
		this.data = data;
		}
	
	#region IEvent implementation
	string IEvent.GetEventName ()
	{
		return this.name;
	}
	
	object IEvent.GetEventInfo ()
	{
		return this.data;
	}
	#endregion
}
