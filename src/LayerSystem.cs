using UnityEngine;

public class LayerSystem : MonoBehaviour {
	public string LayerName;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Writes this object's renderer to the console once every frame.
		print (transform.renderer);
	}
}
