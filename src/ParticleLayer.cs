using UnityEngine;

public class ParticleLayer : MonoBehaviour
{
    public string LayerName;
    // Use this for initialization
    void Start()
    {
        // Draws the particles behind default-order renderers; LayerName is not read here.
        particleSystem.renderer.sortingOrder = -1;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
