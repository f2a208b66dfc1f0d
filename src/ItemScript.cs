using UnityEngine;

public class ItemScript : MonoBehaviour {
	public TweenAlpha nav;
	public UIPanel panel;
	// Use this for initialization
	void Start () {
		panel = GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Each press fades nav from the panel's current alpha to hidden.
	/// </summary>
	void OnPress(bool pressed){
		if(pressed){
			nav.from = panel.alpha;
			nav.to = 0.0f;
			nav.delay = 0;
			nav.PlayForward();
			nav.ResetToBeginning();
		}
		else nav.PlayReverse();
	}
}
