using UnityEngine;

public class LoadLevelOnStart : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Loads the scene by name, so "Intro" must be in the build settings.
		Application.LoadLevel("Intro");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
