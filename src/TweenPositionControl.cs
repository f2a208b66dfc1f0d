/*
 * Runs a position tween in three stages on one TweenPosition: from the starting local position to
 * middlePosition after a delay, then on to lastPosition, then an endless loop from start to last.
 * Each stage's finish callback reconfigures and restarts the same tween for the next stage, so
 * Start must run before FinishFirst and StartLoop.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenPositionControl : MonoBehaviour {
	TweenPosition tween;
	public Vector3 startPosition;
	public Vector3 middlePosition;
	public Vector3 lastPosition;

	public float startToMiddleDelay;
	public float startToMiddleDuration;

	public float startToLastDuration;

	EventDelegate ev;

	// Use this for initialization
	void Start () {
		tween = GetComponent<TweenPosition> ();

		startPosition = transform.localPosition;

		tween.from = startPosition;
		tween.to = middlePosition;
		tween.style = UITweener.Style.Once;
		tween.duration = startToMiddleDuration;
		tween.delay = startToMiddleDelay;
		tween.enabled = true;
		tween.ResetToBeginning ();

		ev = new EventDelegate (this, "FinishFirst");

		tween.onFinished.Add(ev);

		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void FinishFirst()
	{
		// Removing this callback keeps FinishFirst from firing again when the second stage ends.
		tween.RemoveOnFinished (ev);

		tween.from = transform.localPosition;
		tween.to = lastPosition;
		tween.style = UITweener.Style.Once;
		// The second stage gets the remaining time; a 3-second total with a 1-second first stage
		// leaves 2 seconds.
		tween.duration = startToLastDuration - startToMiddleDuration;
		tween.delay = 0;

		EventDelegate ev2 = new EventDelegate(this, "StartLoop");
		tween.onFinished.Add(ev2);


		tween.enabled = true;
		tween.ResetToBeginning ();
	}

	public void StartLoop()
	{
		tween.from = startPosition;
		tween.to = lastPosition;
		tween.style = UITweener.Style.Loop;
		tween.duration = startToLastDuration;
		tween.delay = 0;

		// Replacing the finish list drops the StartLoop callback, so the loop does not restart
		// itself.
		tween.onFinished = new List<EventDelegate> ();

		tween.enabled = true;
		tween.ResetToBeginning ();
	}
}
