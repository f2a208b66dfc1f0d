/*
 * Plays a rewarded video on click, after closing any popup that led here. It checks the daily
 * limit through AdPolicy, tries Vungle first, then AdColony's incentive zone, and otherwise shows
 * a message and plays the locked sound. Each outcome is logged as a GameAnalytics design event
 * tagged with adLocation.
 */
using UnityEngine;

public class IWantAd : MonoBehaviour
{

    public bool isRepeat = false;
    public AdLocation adLocation;


    void OnClick()
    {
        if (GameObjectHelper.Instance.gameState == GameState.TITLE)
        {
            return;
        }

        if (isRepeat)
        {
            GameObjectHelper.Instance.ShowNotifPop(false);
        }

        if (GameObjectHelper.Instance.gameState == GameState.INSUFPOP)
        {
            GameObjectHelper.Instance.ShowInsufficientPop(false);
        }

        // coll turns the collider back on after 0.8s. It is scheduled before the limit check, so
        // the early return still gets the collider restored.
        this.collider.enabled = false;
        Invoke("coll", 0.8f);
        
        if (!GameObjectHelper.Instance.AdPolicy())
        {
            GameObjectHelper.Instance.ShowSimpleNotif("You have reached maximum limit of daily free gifts. Try again tomorrow.");
            return;
        }

        if (Vungle.isAdvertAvailable())
        {
            Vungle.displayIncentivizedAdvert(false, "");
            GA.API.Design.NewEvent("Ads:Success:Vungle:" + adLocation, 1);
            // On both success paths the count goes up when the ad is started, not when it
            // finishes.
            GameData.Instance.data.AdsLimit++;
            if (!GameObjectHelper.Instance.sound.mute)
            {
                GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound);
            }
        }
        else if (AdsController.Instance.ADCIsVideoIncentiveReady)
        {
            GameData.Instance.data.AdsLimit++;
            GA.API.Design.NewEvent("Ads:Success:AdColony:" + adLocation, 1);
            AdsController.Instance.ADCIsIncentive = true;
            ADCAdManager.ShowVideoAdByZoneKey("Zone Incentive", false, false);
            if (!GameObjectHelper.Instance.sound.mute)
            {
                GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound);
            }
        }
        else
        {
            GameObjectHelper.Instance.ShowSimpleNotif("Currently there are no video available. Please try again later.");
            GA.API.Design.NewEvent("Ads:Failed:" + adLocation, 1);
            if (!GameObjectHelper.Instance.sound.mute)
            {
                GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.LockedSound);
            }
        }
        // Skipped when the daily limit ends the click early.
        GameObjectHelper.Instance.SetVideoAvailability();
    }

    private void coll()
    {
        this.collider.enabled = true;
    }

}
