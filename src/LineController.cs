using UnityEngine;

/// <summary>
/// Empty component. Only its presence on an object can matter.
/// </summary>
public class LineController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
