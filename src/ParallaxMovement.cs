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
        while (Object[0].transform.localPosition.y < YTo)
        {
            // speed needs at least as many entries as Object.
            for (int i = 0; i < Object.Length; ++i)
            {
                Object[i].transform.localPosition = new Vector3(Object[i].transform.localPosition.x, Object[i].transform.localPosition.y + speed[i], Object[i].transform.localPosition.z);
            }
            yield return null;
        }
    }
}
