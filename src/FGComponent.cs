/*
 * Base class for components driven by FingerGestures. While a component is enabled, each
 * OnFingersUpdated event calls the subclass's OnUpdate with the current touch list. Overrides of
 * OnEnable or OnDisable must call the base method to keep that subscription in step.
 */
using UnityEngine;

public abstract class FGComponent : MonoBehaviour
{ 
    public delegate void EventDelegate<T>( T source ) where T : FGComponent;

	protected virtual void Awake()
	{
	}

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
        FingerGestures.OnFingersUpdated += FingerGestures_OnFingersUpdated;
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingersUpdated -= FingerGestures_OnFingersUpdated;
    }

    void FingerGestures_OnFingersUpdated()
    {
        OnUpdate( FingerGestures.Touches );
    }

    protected abstract void OnUpdate( FingerGestures.IFingerList touches );
}
