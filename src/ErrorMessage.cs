using UnityEngine;

/// <summary>
/// Shows an error's text on screen and in the log.
/// </summary>
public class ErrorMessage : MonoBehaviour {
	public void ShowError(string text){
		GetComponent<UILabel>().text = text;
		gameObject.SetActive(true);
		Debug.LogError(text);
	}
}
