/*
 * Each frame, colours this button green when stage idx in stageList2 has a non-zero size and white
 * otherwise, setting both the sprite and default colours.
 */
using UnityEngine;

public class buttonstate1 : MonoBehaviour {

	// Use this for initialization
    public int idx;
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () {
        if (GameStageController.Instance.stageList2.stageDefinition[idx].stageSize == Vector2.zero)
		{
            GetComponent<UISprite>().color = Color.white;
            GetComponent<UIButton>().defaultColor = Color.white;
		}
		else
		{
            GetComponent<UISprite>().color = Color.green;
            GetComponent<UIButton>().defaultColor = Color.green;
		}

		
	}
}
