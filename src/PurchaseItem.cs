/*
 * Handles a store button. Solutions and trackbacks are paid from the balance and counted here,
 * while every other item goes to GameBilling by product id. Each click disables the collider for
 * 0.8 seconds and passes an event path to GA.API.Design.NewEvent. It then refreshes the item
 * labels and saves the game data.
 */
using UnityEngine;

public class PurchaseItem : MonoBehaviour
{

    public enum Item
    {
        POINTS_5000,
        POINTS_15000,
        POINTS_25000,
        POINTS_50000,
        REMOVE_ADS,
        POINT_DOUBLER,
        SOLUTION,
        TRACKBACK,
        EVENT_STARTER
    }
    public Item item;
    /// <summary>
    /// Indexed by the Item value, so the order must match the enum: POINTS_5000 (0) maps to
    /// "5000_points" and EVENT_STARTER (8) to "starter_pack".
    /// </summary>
    string[] productIds = new string[]{
        "5000_points",
        "15000_points",
        "25000_points",
        "50000_points",
        "remove_ads",
        "point_doubler",
        "solution",
        "trackback",
        "starter_pack"};

    // Use this for initialization
    void Start()
    {
      
    }

    void OnClick()
    {
        collider.enabled = false;
        // The re-enable is scheduled before the state check, so the collider comes back even when
        // the click is ignored on the TITLE or CB screen.
        Invoke("coll", 0.8f);
        if (GameObjectHelper.Instance.gameState == GameState.TITLE ||
            GameObjectHelper.Instance.gameState == GameState.CB)
            return;
        if (item == Item.SOLUTION)
        {
            // A solution costs 5000 balance. With stageNumber 45 and StagePerSets 40, the event
            // path ends in 02:06, from 45 / 40 + 1 and 45 % 40 + 1, each padded to two digits.
            if (GameData.Instance.data.Balance >= 5000)
            {
                // Event path is set:stage, both parts by StagePerSets.
                GA.API.Design.NewEvent("Item:Purchased:Solution:" + (Mathf.FloorToInt((GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets)) + 1).ToString("D2") + ":" + ((GameStageController.Instance.stageNumber % GameStageController.Instance.StagePerSets) + 1).ToString("D2"), 1f);
                if (!GameObjectHelper.Instance.sound.mute)
                    GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.PurchaseSound);
                GameData.Instance.data.colorSolution++;
                GameData.Instance.data.Balance -= 5000;
                GameObject obj = Instantiate(
                    GameObjectHelper.Instance.PlusOne,
                    transform.position,
                    Quaternion.identity) as GameObject;
                Destroy(obj, 1f);
            }
            else
            {
                GameObjectHelper.Instance.ShowInsufficientPop(true);
            }
        }
        else if (item == Item.TRACKBACK)
        {
            // A trackback costs 1000 balance and uses the same set and stage path.
            if (GameData.Instance.data.Balance >= 1000)
            {
                GA.API.Design.NewEvent("Item:Purchased:Traceback:" + (Mathf.FloorToInt((GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets)) + 1).ToString("D2") + ":" + ((GameStageController.Instance.stageNumber % GameStageController.Instance.StagePerSets) + 1).ToString("D2"), 1f);
                if (!GameObjectHelper.Instance.sound.mute)
                    GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.PurchaseSound);
                GameData.Instance.data.trackback++;
                GameData.Instance.data.Balance -= 1000;
                GameObject obj = Instantiate(
                     GameObjectHelper.Instance.PlusOne,
                     transform.position,
                     Quaternion.identity) as GameObject;
                Destroy(obj, 1f);
            }
            else
            {
                GameObjectHelper.Instance.ShowInsufficientPop(true);
            }
        }
        else if (item == Item.EVENT_STARTER)
        {
            GA.API.Design.NewEvent("Sale:Clicked:StarterPack:"+GameObjectHelper.Instance.SaleSource, 1f);
            // The sale source is reset to Auto after it is sent, and the sale popup is closed
            // before billing starts.
            GameObjectHelper.Instance.SaleSource = AdLocation.Auto;
            GameObjectHelper.Instance.ShowSalePop(false);
            GameBilling.purchase(productIds[(int)item]);
        }
        else
        {
            GA.API.Design.NewEvent("Store:Clicked:" + productIds[(int)item], 1f);
            GameBilling.purchase(productIds[(int)item]);
        }

        // Reached after every branch except the TITLE and CB early return, including the
        // insufficient-balance cases.
        GameObjectHelper.Instance.UpdateItemText();

        GameData.Instance.Save();
    }
    void coll()
    {
        collider.enabled = true;
    }
}
