/*
 * Closes the sale popup with a back sound and disables this button's collider for one second so it
 * cannot be clicked again meanwhile.
 */
using UnityEngine;

public class CancelSaleItemPop : MonoBehaviour {

    void OnClick()
    {
        collider.enabled = false;        
        if(!GameObjectHelper.Instance.sound.mute)
            GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);
        GameObjectHelper.Instance.ShowSalePop(false);
        Invoke("coll", 1);
    }

    void coll()
    {
        collider.enabled = true;
    }
}
