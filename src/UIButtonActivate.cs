using UnityEngine;

/// <summary>
/// Sets the target object's active state when clicked (useful for tutorials).
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick ()
	{
		// Does nothing without a target. state chooses active or inactive.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
