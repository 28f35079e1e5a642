// Stands in for NGUI 2.x: the widgets, tweeners and controls the game's scripts use. No drawing.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;
	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	/// <summary>Sizes the widget to its texture; there are no textures here, so the scale is kept.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	string mSpriteName;
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UIPanel : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

/// <summary>
/// Here it has no dragging or scrolling; NGUI's draggable panel moves its contents.
/// </summary>
public class UIDraggablePanel : MonoBehaviour { }

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
}

public class UIButton : UIButtonColor { }

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	/// <summary>
	/// Only the OnClick trigger ever fires in this stub; NGUI also sends the message on hover,
	/// press, release or double click when the trigger asks for one of those.
	/// </summary>
	void OnClick()
	{
		if (!enabled || trigger != Trigger.OnClick || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>NGUI's way of telling a listener: eventReceiver, or with none set the control's own object and its parents.</summary>
static class NGUINotify
{
	public static void Send(Component c, GameObject receiver, string functionName, object value)
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (receiver != null) receiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		else c.SendMessageUpwards(functionName, value, SendMessageOptions.DontRequireReceiver);
	}
}

public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			NGUINotify.Send(this, eventReceiver, functionName, value);
		}
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }
}

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	float mValue;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			NGUINotify.Send(this, eventReceiver, functionName, v);
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
}

/// <summary>Base of the NGUI tweens: after delay, runs its factor 0→1 over duration (through animationCurve), then stops and reports once.</summary>
public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public AnimationCurve animationCurve;
	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted;
	float mStartTime, mFactor, mDirection = 1f;

	void Update()
	{
		if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; }
		if (Time.time < mStartTime) return;
		mFactor += mDirection * (duration > 0f ? Time.deltaTime / duration : 1f);
		if (style == Style.Loop && mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		if (style == Style.Once && (mFactor > 0.9999f || mFactor < 0.0001f))
		{
			mFactor = mFactor > 0.5f ? 1f : 0f;
			Sample(mFactor);
			enabled = false;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else Sample(mFactor);
	}

	void Sample(float factor) { OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor); }

	protected abstract void OnUpdate(float factor);

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void Reset()
	{
		mStarted = false;
		mFactor = mDirection > 0f ? 0f : 1f;
		Sample(mFactor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void OnUpdate(float f) { transform.localScale = from + (to - from) * f; }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(from + (to - from) * f); }
}

/// <summary>Fades every widget on the object and below it.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = value;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) w.alpha = value;
		}
	}

	protected override void OnUpdate(float f) { alpha = Mathf.Lerp(from, to, f); }
}
