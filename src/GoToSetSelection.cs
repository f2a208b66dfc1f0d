/*
 * Handles the Play click only in the main-menu state. It hides this button and the Store sprite,
 * restarts the sphere's second scale tween, and sets the state to NONE so that further clicks do
 * nothing. One second later coll hides the container and the sphere, shows the back button and
 * enters set selection. Invoke finds coll by its name, so renaming coll breaks that call.
 */
using UnityEngine;

/// <summary>
/// The Play button: from the main menu to the set selection, the reverse of BackToMainMenu.
/// </summary>
public class GoToSetSelection : MonoBehaviour
{
    public Transform Store;

    public void OnClick()
    {
        if (GameObjectHelper.Instance.gameState == GameState.MAINMENU)
        {
            if(!GameObjectHelper.Instance.sound.mute)
                GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
            // BackToMainMenu enables the collider again.
            collider.enabled = false;
            GetComponent<UI2DSprite>().alpha = 0;
            Store.GetComponent<UI2DSprite>().alpha = 0;

            TweenScale[] tween = GameObjectHelper.Instance.sphere.GetComponents<TweenScale>();
            // PlayForward first sets the direction to forward, so the reset rewinds the tween to
            // its start value before it plays again.
            tween[1].PlayForward();
            tween[1].ResetToBeginning();
            tween[1].PlayForward();

            GameObjectHelper.Instance.gameState = GameState.NONE;
            Invoke("coll", 1);
        }
    }

    void coll()
    {
        GameObjectHelper.Instance.Container.SetActive(false);
        GameObjectHelper.Instance.sphere.SetActive(false);
        GameObjectHelper.Instance.ShowBackButton(true);
        GameObjectHelper.Instance.gameState = GameState.SET_SELECTION;
    }
}
