using UnityEngine;

public class Restart : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        // Loads the Splash scene to restart the game from the beginning.
        Application.LoadLevel("Splash");
    }
}
