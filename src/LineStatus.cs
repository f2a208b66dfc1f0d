using UnityEngine;

/// <summary>
/// Holds the two ends of a line. compatible starts true.
/// </summary>
public class LineStatus : MonoBehaviour {
	public Transform from;
	public Transform to;
	public bool compatible = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
