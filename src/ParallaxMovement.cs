using UnityEngine;
using System.Collections;

/// <summary>
/// Raises each layer by its own speed per frame until Object[0] passes YTo.
/// </summary>
public class ParallaxMovement : MonoBehaviour
{
    public float YTo;
    public Transform[] Object;
    public float[] speed;
    public float delay;
    // Use this for initialization
    void Start()
    {
        StartCoroutine("ParallaxStart");
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator ParallaxStart()
    {
        yield return new WaitForSeconds(delay);
        // Object[0] is only tested, never moved, so the loop ends only if something else lifts it.
        while (Object[0].transform.localPosition.y < YTo)
        {
            // Starts at 1, so speed[0] is unused; speed needs at least as many entries as Object.
            for (int i = 1; i < Object.Length; ++i)
            {
                Object[i].transform.localPosition = new Vector3(Object[i].transform.localPosition.x, Object[i].transform.localPosition.y + speed[i], Object[i].transform.localPosition.z);
            }
            yield return null;
        }
    }
}
