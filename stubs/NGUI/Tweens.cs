// Small working replacement for the NGUI tweens and event delegates that src/ calls: tweens move
// their values frame by frame from "from" to "to" after their delay, over their duration, once or
// in a loop, forward or in reverse, and run their onFinished delegates at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public EventDelegate(Callback call)
	{
		mCallback = call;
		mTarget = call.Target as MonoBehaviour;
		mMethodName = call.Method.Name;
	}

	/// <summary>Calls the method by name on its target, so copies made by Instantiate call their own target.</summary>
	public void Execute()
	{
		if (mTarget != null) Engine.Call(mTarget, mMethodName, null);
		else if (ReferenceEquals(mTarget, null) && mCallback != null) mCallback();
	}

	public bool Matches(EventDelegate other)
	{
		return other != null && ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName;
	}

	public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop }

	public static UITweener current;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[SerializeField] bool mForward = true;
	[SerializeField] float mFactor;
	bool mStarted;
	float mStartTime;

	void Update()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime - 1e-4f) return;
		float step = duration > 0f ? Time.deltaTime / duration : 1000f;
		mFactor += mForward ? step : -step;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.FloorToInt(mFactor);
			else if (mFactor < 0f) mFactor += 1f - Mathf.FloorToInt(mFactor + 1f);
		}
		if (style == Style.Once && (mFactor >= 1f || mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
			UITweener before = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = before;
			return;
		}
		OnUpdate(mFactor);
	}

	public void PlayForward() { mForward = true; enabled = true; }
	public void PlayReverse() { mForward = false; enabled = true; }

	/// <summary>Rewinds to the start of the current direction: 0 forward, 1 in reverse.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		OnUpdate(mFactor);
	}

	public void RemoveOnFinished(EventDelegate del) { onFinished.RemoveAll(d => d.Matches(del)); }

	protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIRect rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : 1f; }
		set { UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; }
	}

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = from + (to - from) * factor; }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Euler(from + (to - from) * factor); }
}
