/*
 * Pooled outline that replays its alpha and scale tweens each time it is re-enabled, and renames
 * itself before going back to the pool.
 */
using UnityEngine;

public class OutlineController2 : MonoBehaviour
{

    TweenAlpha alpha;
    TweenScale scale;

    // Use this for initialization
    void Start()
    {
        alpha = GetComponent<TweenAlpha>();
        scale = GetComponent<TweenScale>();
    }

    public void despawn()
    {
        gameObject.name = "Outline2";
        SelvilinPoolManager.Despawn(gameObject);
    }

    void OnEnable()
    {
        // OnEnable runs before Start on the first enable, when alpha is still null.
        if (alpha)
        {
            alpha.enabled = true;
            alpha.ResetToBeginning();
            alpha.PlayForward();
            scale.enabled = true;
            scale.ResetToBeginning();
            scale.PlayForward();
        }
    }
}
