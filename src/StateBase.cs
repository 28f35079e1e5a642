/*
 * State component for a state machine; OnEnd destroys only this component, not its GameObject.
 */
using UnityEngine;


public class StateBase : UBehaviour 
{
	public delegate void OnChangeState(int stateIndex);
	
	public OnChangeState onChangeState;
	
	public virtual void OnStart()
	{
		
	}
	
	public virtual void OnEnd()
	{
		Destroy(this);
	}
	
	public virtual void OnUpdate()
	{
	}
	
	public virtual void OnNext()
	{
	}
}
