/*
 * A back button that returns from set selection to the main menu. It restores the menu's visuals
 * and blocks input for one second while the sphere's scale tween reverses.
 */
using UnityEngine;

public class BackToMainMenu : MonoBehaviour
{
    public Transform Play;
    public Transform Store;
    // Use this for initialization
    void Start()
    {

    }

    public void OnClick()
    {
        // Clicks in any other state are ignored.
        if (GameObjectHelper.Instance.gameState == GameState.SET_SELECTION)
        {
            if(!GameObjectHelper.Instance.sound.mute)
                GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
            // The collider stays disabled until coll runs 1 s later, so repeated taps cannot start
            // a second transition.
            collider.enabled = false;
            GameObjectHelper.Instance.ShowBackButton(false);
            GameObjectHelper.Instance.Container.SetActive(true);
            GameObjectHelper.Instance.sphere.SetActive(true);
            Play.localPosition = Vector3.zero;
            Play.GetComponent<UI2DSprite>().alpha = 1;
            Play.collider.enabled = true;
            Store.localPosition = new Vector3(0, -500, 0);
            Store.GetComponent<UI2DSprite>().alpha = 1;

            // The second TweenScale component on the sphere is used, so the sphere needs at least
            // two. Reverse, reset, reverse makes the reverse animation play in full from its
            // start.
            TweenScale[] tween = GameObjectHelper.Instance.sphere.GetComponents<TweenScale>();
            tween[1].PlayReverse();
            tween[1].ResetToBeginning();
            tween[1].PlayReverse();

            // NONE keeps other state-gated handlers idle during the transition. coll switches to
            // MAINMENU after it ends.
            GameObjectHelper.Instance.gameState = GameState.NONE;
            Invoke("coll", 1);
        }
    }

    void coll()
    {
        collider.enabled = true;
        GameObjectHelper.Instance.gameState = GameState.MAINMENU;
    }
}
