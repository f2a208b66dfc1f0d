using UnityEngine;

public class CheckerStatus : MonoBehaviour {
	public string color;
	public Transform from;
	public Transform to;
	public bool isHint;
	UISprite sprite;
	UISprite spritehead;
	BoxCollider coll;
	// Use this for initialization
	void Start () {
		spritehead = transform.Find("Sprite").GetComponent<UISprite>();
		sprite = GetComponent<UISprite>();
		coll = GetComponent<BoxCollider>();
	}

	/// <summary>
	/// Depends on Start having cached sprite and coll; calling Reset before Start throws on null.
	/// The layer goes back to Checker, so a reused checker is not seen as deleted.
	/// </summary>
	public void Reset () {
		gameObject.layer = LayerMask.NameToLayer("Checker");
		color = string.Empty;
		from = null;
		to = null;
		isHint = false;
		sprite.SetDimensions(2,16);
		coll.center = new Vector3(100f,0,0);
		coll.size = new Vector3(20f,30f,10f);
	}
	// Update is called once per frame
	void Update () {
		// Any other value, including the empty string Reset sets, keeps the previous tint.
		if(color == "green") {
			spritehead.color = sprite.color = new Color(0.411f,0.827f,0.827f);
		} else if (color == "orange") {
			spritehead.color = sprite.color = new Color(0.905f,0.843f,0.313f);
		} else if (color == "red") {
			spritehead.color = sprite.color = new Color(0.953f,0.36f,0.145f);
		}
	}
}
