/*
 * Shifts this object horizontally in proportion to how far its parent has moved from a start x,
 * giving a parallax layer.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public enum BasedOn
    {
        ScrollViewLength,
        ScreenCamera
    }
    public BasedOn basedOn;

    public float parallaxCoefficient;
    public Vector3 startPosition;
    public Vector3 currentPosition;
    public float diffx;
    private Transform myTransform, parentTransform;

    // Use this for initialization
    void Start()
    {
        if (basedOn == BasedOn.ScrollViewLength)
            startPosition = transform.parent.position;
        else
            startPosition = new Vector3(7.5f,1125f*Screen.height/Screen.width,0f);
        parentTransform = transform.parent;
        myTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        currentPosition = parentTransform.position;
        // With start x 7.5, parent x 7.0 and coefficient 0.2, diffx is 0.5 * 100 * 0.2 = 10 local
        // units; y and z stay as they are.
        diffx = (startPosition.x - currentPosition.x) * 100 * parallaxCoefficient;

        myTransform.localPosition = new Vector3(diffx, myTransform.localPosition.y, myTransform.localPosition.z);
    }
}
