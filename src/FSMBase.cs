using UnityEngine;

public class FSMBase : UBehaviour 
{
	public StateBase state;
	
	/// <summary>
	/// A component's Start runs OnStart, which loads state 0.
	/// </summary>
	public FSMBase()
	{
		
	}
	
	// Use this for initialization
	void Start () 
	{
		OnStart();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(state != null)
		{
			state.OnUpdate();
		}
	}
	
	public virtual void OnStart()
	{
		// 启动默认状态0.
		OnLoadState(0);
	}
	
	public virtual void OnEnd()
	{
	}
	
	public virtual void OnUpdate()
	{
	}
	
	/// <summary>
	/// The base version only ends the current state. Choosing and assigning the state for the given
	/// index is left to overrides.
	/// </summary>
	public virtual void OnLoadState(int index)
	{
		if(state != null)
		{
			state.OnEnd();
		}
	}
}
