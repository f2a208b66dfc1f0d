using UnityEngine;

public class ZoomBG : MonoBehaviour {

	Transform myTransform;
    // Use this for initialization
    void Awake()
    {
		myTransform = transform;
    }
	
	// Update is called once per frame
	void Update () 
	{
				
	}

    void OnEnable()
    {
        Debug.LogWarning("ZOOM");
    }

    void OnDisable()
    {
        // Scale returns to 1 whenever the object is disabled.
        myTransform.localScale = Vector3.one;
        Debug.LogWarning("ZOOM FALSE");
    }
}
