/*
 * Opens the second store view on click, except in TITLE or CB. It first closes the insufficient
 * pop if that state is active, and restarts the SaleIcon2 tween.
 */
using UnityEngine;

public class GoToStore2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

    void OnClick()
    {
        if (GameObjectHelper.Instance.gameState == GameState.TITLE || GameObjectHelper.Instance.gameState == GameState.CB)
        {
            return;
        }
        if (!GameObjectHelper.Instance.sound.mute)
        {
            GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound);
        }
        if (GameObjectHelper.Instance.gameState == GameState.INSUFPOP)
        {
            GameObjectHelper.Instance.ShowInsufficientPop(false);
        }

        GameObjectHelper.Instance.SaleIcon2.ResetToBeginning();

        this.collider.enabled = false;
        GameObjectHelper.Instance.UpdateItemText();
        GameObjectHelper.Instance.ShowStore2(true);
        Invoke("coll", 0.7f);
    }

    /// <summary>
    /// Runs 0.7s after the click. It turns the collider back on, and shows the second sale icon
    /// only while isNewbieSale is 1 and newbieSaleLimit is still later than the local clock.
    /// </summary>
    private void coll()
    {
        this.collider.enabled = true;
        if (GameData.Instance.isNewbieSale == 1 && GameData.Instance.newbieSaleLimit > System.DateTime.Now)
        {
            GameObjectHelper.Instance.ShowSaleIcon2(true);
        }
    }
}
