using UnityEngine;

/// <summary>
/// Background view.
/// </summary>
public class BackgroundView : UBehaviour
{
    /// <summary>
    /// The clock object.
    /// </summary>
    public GameObject clockObject;

    /// <summary>
    /// The clock click count.
    /// </summary>
    private int clockClickCount;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // The click hook is added in Awake, so clockObject must be assigned in the scene.
        Init();
    }

    /// <summary>
    /// init this instance.
    /// </summary>
    private void Init()
    {
        UIButtonMessage btnMessage = clockObject.AddComponent<UIButtonMessage>();
        btnMessage.target = gameObject;
        btnMessage.functionName = "OnClickClock";
    }

    /// <summary>
    /// Raises the click clock event.
    /// </summary>
    private void OnClickClock()
    {
        clockClickCount ++;

        // The twentieth tap starts the gag and resets the count; removing the button message stops
        // further taps during the drop.
        if (clockClickCount >= 20)
        {
            clockClickCount = 0;
            Destroy(clockObject.GetComponent<UIButtonMessage>());

            TweenPosition pos = clockObject.AddComponent<TweenPosition>();
            pos.from = clockObject.transform.localPosition;
            // The clock drops 200 local units over 0.3 s, then fades out over 1 s before it is
            // destroyed.
            pos.to = clockObject.transform.localPosition - new Vector3(0, 200, 0);
            pos.duration = 0.3f;
            pos.onFinished += new UITweener.OnFinished(OnClockDrop);
        }
    }

    /// <summary>
    /// Raises the clock drop event.
    /// </summary>
    /// <param name="tweener">Tweener.</param>
    private void OnClockDrop(UITweener tweener)
    {
        TweenAlpha tween = clockObject.AddComponent<TweenAlpha>();
        tween.from = 1.0f;
        tween.to = 0.0f;
        tween.duration = 1.0f;
        tween.onFinished += new UITweener.OnFinished(OnClockDisappear);
    }

    /// <summary>
    /// Raises the clock disappear event.
    /// </summary>
    /// <param name="tweener">Tweener.</param>
    private void OnClockDisappear(UITweener tweener)
    {
        Destroy(clockObject);

        // "clock_drop" is sent only after the clock object is gone.
        SendEvent("clock_drop");
    }
}
