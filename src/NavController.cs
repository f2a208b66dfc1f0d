/*
 * Moves a carousel scroll view one item left or right on click, fading the parent panel out during
 * the move. Start fixes the target index, and OnClick schedules Res one second later to restore
 * the spring, the scrolling and the panel.
 */
using UnityEngine;

public class NavController : MonoBehaviour {

    public Direction direction;
    public enum Direction
    {
        Left,
        RIght
    }

    public int childNum;
    private int dest;

    TweenAlpha nav;
    UIPanel panel;

    // Use this for initialization
    void Start () {
        // RIght goes back one item and Left goes forward one, both wrapping. With 5 items,
        // childNum 0 on RIght gives -1 + 5 = 4, and childNum 4 on Left gives 5 % 5 = 0.
        if (direction == Direction.RIght)
        {
            dest = childNum - 1;
            if (dest < 0)
            {
                dest += GameObjectHelper.Instance.ScrollViewItem.Count;
            }
        }
        else
        {
            dest = (childNum + 1) % GameObjectHelper.Instance.ScrollViewItem.Count;
        }

        panel = transform.parent.GetComponent<UIPanel>();
        nav = transform.parent.GetComponent<TweenAlpha>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    void OnClick()
    {
        // Disabling the scroll view below also blocks further clicks until Res runs.
        if (GameObjectHelper.Instance.gameState != GameState.SET_SELECTION
            || !GameObjectHelper.Instance.scrollView.enabled)
        {
            return;
        }
        if (!GameObjectHelper.Instance.sound.mute)
            GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.NextPrevSet);

        nav.from = panel.alpha;
        nav.to = 0f;
        nav.delay = 0;
        nav.PlayForward();
        nav.ResetToBeginning();

        Debug.LogWarning(dest);
        GameObjectHelper.Instance.scrollView.enabled = false;

        GameObjectHelper.Instance.ScrollViewCenterer.springStrength = 5;
        GameObjectHelper.Instance.ScrollViewCenterer.CenterOn(GameObjectHelper.Instance.ScrollViewItem[dest]);

        Invoke("Res", 1);
    }

    void Res()
    {
        GameObjectHelper.Instance.ScrollViewCenterer.springStrength = 12;
        GameObjectHelper.Instance.scrollView.enabled = true;
        nav.PlayReverse();
    }
}
