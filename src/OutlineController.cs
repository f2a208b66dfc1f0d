/*
 * Controls a pooled outline effect. When loop is set, check replays the alpha and scale tweens.
 * Otherwise it unlinks the outline from its owning piece, or from the helper's obstacle slot when
 * it has no owner, renames it and returns it to the pool.
 */
using UnityEngine;

public class OutlineController : MonoBehaviour
{
    public UISprite sprite;
    public TweenAlpha alpha;
    public TweenScale scale;

    public GamePieceController owner;

    public bool loop = true;

    // Use this for initialization
	void Start ()
    {
	    
	}

    public void check()
    {
        if (loop) activate(true);
        else
        {

            if (owner != null)
            {
                owner.Outline = null;
                name = "Outline";
            }
            else
            {
                name = "Outline3";
                GameObjectHelper.Instance.OutlineObstacle = null;
            }
            SelvilinPoolManager.Despawn(gameObject);
        }
    }

    public void activate(bool toggle)
    {
        alpha.enabled = toggle;
        alpha.ResetToBeginning();
        alpha.PlayForward();
        scale.enabled = toggle;
        scale.ResetToBeginning();
        scale.PlayForward();
    }
}
