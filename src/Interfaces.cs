/// <summary>
/// Contracts for named events with payloads, event listeners, pausable models and showable or
/// closable views.
/// </summary>
public interface IEvent
{
	string GetEventName();
	object GetEventInfo();
}

public interface IEventListener
{
	bool HandleEvent( IEvent evt );
}


public interface IModel
{
	void Init();
	void Pause();
	void Play();
}


public interface IUIView
{
	void OnClickClose();
}

public interface IView
{
	void Show();
	void Hide( bool destroy );
}
