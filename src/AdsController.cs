/*
 * Picks and shows one interstitial or video ad from up to five networks (Vungle, AdColony,
 * Chartboost, AdBuddiz, AdMob), and credits rewards after incentive videos. Start wires each
 * network's callbacks, and OnDestroy unwires them. Update adds real elapsed time to one cooldown
 * timer per network and to a global timer. AdCheck first applies a global gate and then tries the
 * networks in a fixed order. Each network's Check method both tests readiness and starts the ad,
 * so the first one that passes is the one displayed. The networks' show or start callbacks then
 * reset the shared counters and timers that the gate reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ChartboostSDK;

public class AdsController : MonoBehaviour {
    //GLOBAL
    public int GlobalAdUnitLimit;
    public int GlobalAdUnitCounter;
    /// <summary>
    /// This is a second gate that AdCheck applies on top of the unit and time test. This class only
    /// reads the counter and never changes it.
    /// </summary>
    public int GlobalMinStageLimit;
    public int GlobalMinStageCounter;
    /// <summary>
    /// GlobalAdTimer counts seconds since the last ad was shown. Reaching GlobalAdTime alone is
    /// enough to pass the first gate.
    /// </summary>
    public float GlobalAdTime;
    public float GlobalAdTimer;

    //ADMOB
    const string MY_BANNERS_AD_UNIT_ID = "";
    const string MY_INTERSTISIALS_AD_UNIT_ID = "ADMOB_INTERSTITIAL_UNIT_ID";
    /// <summary>
    /// Set when an AdMob interstitial finishes loading and cleared when one opens. ReloadAdmob
    /// skips loading while this is true.
    /// </summary>
    public bool AdmobIsInterstisialsAdReady;
    public float AdmobTime;
    public float AdmobTimer;
    public bool isAdmobStarted;

    //VUNGLE
    const string VUNGLE_ANDROID_APP_ID = "VUNGLE_APP_ID";
    /// <summary>
    /// Amount added to the balance after a qualifying Vungle view. ADCIncentive does the same for
    /// AdColony.
    /// </summary>
    const decimal VungleIncentive = 500;
    public bool VungleIsVideoReady;
    public float VungleTime;
    public float VungleTimer;

    //ADCOLONY
    public bool ADCIsIncentive;
    public bool ADCIsVideoReady;
    public bool ADCIsVideoIncentiveReady;
    const decimal ADCIncentive = 500;
    public float ADCTime;
    public float ADCTimer;

    //AdBuddiz
    public float AdBuddizTime;
    public float AdBuddizTimer;

    //Chartboost
    public float CBTime;
    public float CBTimer;

    /// <summary>
    /// Only the first instance to wake registers itself. A later one logs an error and leaves
    /// Instance pointing at the first.
    /// </summary>
    private static AdsController instance;
    private float lastTime;
    private GameState _lastState;
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("Multiple instances");
            return;
        }

        instance = this;
    }

    public static AdsController Instance
    {
        get { return instance; }
    }

    public void OnApplicationQuit()
    {
        // Clears the static reference so it does not outlive the play session.
        instance = null;
    }

    // Use this for initialization
    void Start()
    {
        // Seeds the baseline that Update measures deltas from, so the first frame adds only the
        // time since Start.
        lastTime = Time.realtimeSinceStartup;
        AndroidAdMobController.instance.Init("");
        // The first AdMob load runs 5 s later. By then the unit ID and the listeners registered
        // below are in place.
        Invoke("ReloadAdmob", 5);
        AndroidAdMobController.instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
        AndroidAdMobController.instance.AddKeyword("game");
        AndroidAdMobController.instance.TagForChildDirectedTreatment(false);
        AndroidAdMobController.instance.addEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
        AndroidAdMobController.instance.addEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);
        // Vungle is set up in a coroutine that waits one frame before calling init.
        StartCoroutine("InitVungle");
        ADCAdManager.AddOnVideoStartedMethod(onVideoStarted);
        ADCAdManager.AddOnAdAvailabilityChangeMethod(onAdAvailabilityChange);
        ADCAdManager.AddOnV4VCResultMethod(CheckADCIncentive);
        AdBuddizBinding.SetLogLevel(AdBuddizBinding.ABLogLevel.Info);
        AdBuddizBinding.SetAndroidPublisherKey("ADBUDDIZ_PUBLISHER_KEY");
        AdBuddizBinding.SetIOSPublisherKey("TEST_PUBLISHER_KEY_IOS");
        AdBuddizBinding.CacheAds();
        AdBuddizManager.didFailToShowAd += DidFailToShowAd;
        AdBuddizManager.didCacheAd += DidCacheAd;
        AdBuddizManager.didShowAd += DidShowAd;
        AdBuddizManager.didClick += DidClick;
        AdBuddizManager.didHideAd += DidHideAd;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        // Chartboost's first cache request is also delayed 5 s.
        Invoke("ReloadCB", 5);
    }

    // The plug-ins' events outlive the scene: a restart must not leave this controller answering.
    void OnDestroy()
    {
        ADCAdManager.RemoveOnVideoStartedMethod(onVideoStarted);
        ADCAdManager.RemoveOnAdAvailabilityChangeMethod(onAdAvailabilityChange);
        ADCAdManager.RemoveOnV4VCResultMethod(CheckADCIncentive);
        AdBuddizManager.didFailToShowAd -= DidFailToShowAd;
        AdBuddizManager.didCacheAd -= DidCacheAd;
        AdBuddizManager.didShowAd -= DidShowAd;
        AdBuddizManager.didClick -= DidClick;
        AdBuddizManager.didHideAd -= DidHideAd;
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        // Removing a handler that was never added does nothing in C#, so this is harmless if
        // InitVungle never ran.
        Vungle.onAdStartedEvent -= HandleonAdStartedEvent;
        Vungle.onCachedAdAvailableEvent -= HandleonCachedAdAvailableEvent;
        Vungle.onAdViewedEvent -= HandleonAdViewedEvent;
    }

    IEnumerator InitVungle()
    {
        yield return null;
        Vungle.init(VUNGLE_ANDROID_APP_ID, "");
        Vungle.onAdStartedEvent += HandleonAdStartedEvent;
        Vungle.onCachedAdAvailableEvent += HandleonCachedAdAvailableEvent;
        Vungle.onAdViewedEvent += HandleonAdViewedEvent;
    }
    // Update is called once per frame
    void Update()
    {
        // realtimeSinceStartup ignores Time.timeScale, so every cooldown keeps counting while the
        // game is paused. Each timer gets the same delta, and lastTime is updated only after all
        // six have been advanced.
        AdmobTimer += Time.realtimeSinceStartup - lastTime;
        VungleTimer += Time.realtimeSinceStartup - lastTime;
        ADCTimer += Time.realtimeSinceStartup - lastTime;
        GlobalAdTimer += Time.realtimeSinceStartup - lastTime;
        AdBuddizTimer += Time.realtimeSinceStartup - lastTime;
        CBTimer += Time.realtimeSinceStartup - lastTime;
        lastTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Returns the network whose ad was just started, or NONE. It logs a GA design event for the
    /// winner or for a failure, tagged Retry or Auto from isRetrying.
    /// </summary>
    public AdsType AdCheck()
    {
        if (GameData.Instance.data.showAdvertisement == 0)
            return AdsType.NONE;

        // Either limit is enough. For example, with GlobalAdTime 120 and GlobalAdTimer 130, this
        // passes even if the unit counter is 0 and the limit is 3.
        if (GlobalAdUnitCounter >= GlobalAdUnitLimit || GlobalAdTimer >= GlobalAdTime)
        {
            if (GlobalMinStageCounter >= GlobalMinStageLimit)
            {
                // Order sets priority. Because each check shows its ad on success and later checks
                // are skipped, at most one network is asked to show per call.
                if(VungleCheck())
                {
                    GA.API.Design.NewEvent("Ads:Success:Vungle:" + (GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1);
                    return AdsType.Vungle;
                } else if(ADCCheck())
                {
                    GA.API.Design.NewEvent("Ads:Success:AdColony:" + (GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1);
                    return AdsType.AdColony;
                } else if (CBCheck())
                {
                    GA.API.Design.NewEvent("Ads:Success:ChartBoost:" + (GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1);
                    return AdsType.Chartboost;
                } else if (AdBuddizCheck())
                {
                    GA.API.Design.NewEvent("Ads:Success:AdBuddiz:" + (GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1);
                    return AdsType.AdBuddiz;
                } else if (AdmobCheck())
                {
                    GA.API.Design.NewEvent("Ads:Success:AdMob:" + (GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1);
                    return AdsType.Admob;
                } else
                {
                    GA.API.Design.NewEvent("Ads:Failed:" + (GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1);
                    return AdsType.NONE;
                }
            }
        }

        return AdsType.NONE;
    }

    void OnInterstisialsLoaded()
    {
        AdmobIsInterstisialsAdReady = true;
    }

    /// <summary>
    /// Opening the ad clears readiness, so the reload scheduled by AdmobCheck will fetch a new one.
    /// It also restarts the AdMob and global cooldowns.
    /// </summary>
    void OnInterstisialsOpen()
    {
        AdmobIsInterstisialsAdReady = false;
        AdmobTimer = 0;
        GlobalAdUnitCounter = 0;
        GlobalAdTimer = 0;
    }

    void OnInterstisialsFailedLoading()
    {
        Invoke("ReloadAdmob", 40);
    }

    /// <summary>
    /// Three outcomes. If the cooldown has passed and an ad is loaded, it shows the ad. If the
    /// cooldown has passed but nothing is loaded, it requests a load and reports false. If the
    /// cooldown is still running, it reports false and does nothing.
    /// </summary>
    public bool AdmobCheck()
    {
        if (AdmobTimer > AdmobTime && AdmobIsInterstisialsAdReady)
        {
            print("ADMOB SHOWED");
            // The ad is shown through Invoke with no delay rather than directly. The reload 40 s
            // later finds the flag cleared by the open callback and loads the next interstitial.
            Invoke("ShowAdmobAds", 0);
            Invoke("ReloadAdmob", 40);
            return true;
        }
        else if (AdmobTimer > AdmobTime)
        {
            Invoke("ReloadAdmob", 0);
            return false;
        }
        else
        {
            print("ADMOB DELAY");
            return false;
        }
    }

    void ShowAdmobAds()
    {
        AndroidAdMobController.instance.ShowInterstitialAd();
    }

    void ReloadAdmob()
    {
        // Skips the request while a loaded interstitial is still waiting to be shown.
        if (AdmobIsInterstisialsAdReady)
            return;

        AndroidAdMobController.instance.LoadInterstitialAd();
    }

    /// <summary>
    /// Puts the game into the CB state, resets the Chartboost and global cooldowns, and queues a
    /// recache 100 s later.
    /// </summary>
    void didDisplayInterstitial(CBLocation location)
    {
        Debug.Log(string.Format("didDisplayInterstitial: {0}", location));
        GameObjectHelper.Instance.gameState = GameState.CB;
        CBTimer = 0;
        GlobalAdUnitCounter = 0;
        GlobalAdTimer = 0;
        Invoke("ReloadCB", 100);
    }

    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
        Invoke("ReloadCB", 100);
    }

    /// <summary>
    /// Returning true lets Chartboost display the ad. The game state is switched to CB before the
    /// ad appears.
    /// </summary>
    bool shouldDisplayInterstitial(CBLocation location)
    {
        Debug.Log(string.Format("shouldDisplayInterstitial: {0}", location));
        GameObjectHelper.Instance.gameState = GameState.CB;
        return true;
    }

    void didDismissInterstitial(CBLocation location)
    {
        Debug.Log(string.Format("didDismissInterstitial: {0}", location));
        // Dismiss, close and click all hand control back to the SCOREBOARD state.
        GameObjectHelper.Instance.gameState = GameState.SCOREBOARD;        
    }

    void didCloseInterstitial(CBLocation location)
    {
        Debug.Log(string.Format("didCloseInterstitial: {0}", location));
        GameObjectHelper.Instance.gameState = GameState.SCOREBOARD;        
    }

    void didClickInterstitial(CBLocation location)
    {
        Debug.Log(string.Format("didClickInterstitial: {0}", location));
        GameObjectHelper.Instance.gameState = GameState.SCOREBOARD;
    }

    void ReloadCB()
    {
        // Requests caching only when no interstitial is already cached for the default location.
        if (Chartboost.hasInterstitial(CBLocation.Default)) { }
        else
        {
            Chartboost.cacheInterstitial(CBLocation.Default);
        }
    }

    /// <summary>
    /// Needs both the Chartboost cooldown to be over and a cached interstitial. The timer resets
    /// later in didDisplayInterstitial, not here.
    /// </summary>
    public bool CBCheck()
    {
        if (CBTimer >= CBTime && Chartboost.hasInterstitial(CBLocation.Default))
        {
            Chartboost.showInterstitial(CBLocation.Default);
            return true;
        }

        return false;
    }

    void DidFailToShowAd(string adBuddizError)
    {
    }

    void DidCacheAd()
    {
    }

    /// <summary>
    /// Showing an AdBuddiz ad restarts its own cooldown and the global one.
    /// </summary>
    void DidShowAd()
    {
        AdBuddizTimer = 0;
        GlobalAdUnitCounter = 0;
        GlobalAdTimer = 0;
    }

    void DidClick()
    {
    }

    void DidHideAd()
    {
    }

    public bool AdBuddizCheck()
    {
        if (AdBuddizTimer >= AdBuddizTime && AdBuddizBinding.IsReadyToShowAd())
        {
            AdBuddizBinding.ShowAd();
            return true;
        }

        return false;
    }

    public bool VungleCheck()
    {
        // Before displaying, Vungle sound is turned off only when both music and sound are false
        // on GameObjectHelper. Otherwise it is turned on.
        if (VungleTimer >= VungleTime && Vungle.isAdvertAvailable())
        {
            if (!GameObjectHelper.Instance.music && !GameObjectHelper.Instance.sound)
                Vungle.setSoundEnabled(false);
            else
                Vungle.setSoundEnabled(true);

            Vungle.displayAdvert(true);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Starting a Vungle video also resets the AdColony timer, so the two video networks share a
    /// cooldown.
    /// </summary>
    void HandleonAdStartedEvent()
    {
        VungleIsVideoReady = false;
        VungleTimer = 0;
        ADCTimer = 0;
        GlobalAdUnitCounter = 0;
        GlobalAdTimer = 0;
    }

    void HandleonAdViewedEvent(double arg1, double arg2)
    {
        bool result = CheckVungleIncentive(arg1, arg2);
        if (result)
            GameObjectHelper.Instance.ShowNotifPop(true);
    }

    void HandleonCachedAdAvailableEvent()
    {
        VungleIsVideoReady = true;
        GameObjectHelper.Instance.SetVideoAvailability();
    }

    /// <summary>
    /// A reward needs arg1 / arg2 to be at least 0.85. For example, 26 and 30 give about 0.867 and
    /// credit 500, while 25 and 30 give about 0.833 and credit nothing.
    /// </summary>
    public bool CheckVungleIncentive(double arg1, double arg2)
    {
        GameObjectHelper.Instance.SetVideoAvailability();
        if(arg1 / arg2 >= 0.85f)
        {
            GameData.Instance.data.Balance += VungleIncentive;
            for (int i = 0; i < GameObjectHelper.Instance.balText.Length; i++)
                GameObjectHelper.Instance.balText[i].text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
            GameData.Instance.Save();
            return true;
        }

        return false;
    }

    public bool ADCCheck()
    {
        // Plays a video only in the zone with the key "Zone Incentive". The reward arrives later
        // through CheckADCIncentive.
        if (ADCTimer >= ADCTime && ADCAdManager.IsVideoAvailableByZoneKey("Zone Incentive"))
        {
            ADCIsIncentive = true;
            ADCAdManager.ShowVideoAdByZoneKey("Zone Incentive", false, false);
            return true;
        }

        return false;
    }

    /// <summary>
    /// AdColony's start callback resets the same timers as Vungle's start callback.
    /// </summary>
    public void onVideoStarted()
    {
        VungleTimer = 0;
        ADCTimer = 0;
        GlobalAdUnitCounter = 0;
        GlobalAdTimer = 0;
    }

    public void onAdAvailabilityChange(bool avail, string zoneId)
    {
        // Availability events for other zones are ignored. Only the incentive zone updates the
        // ready flag and the video availability UI.
        if (ADCAdManager.GetZoneIdByKey("Zone Incentive") == zoneId)
        {
            ADCIsVideoIncentiveReady = avail;
            GameObjectHelper.Instance.SetVideoAvailability();
        }
    }

    /// <summary>
    /// On success it credits the fixed ADCIncentive, not the amount argument, and then saves and
    /// shows the notification popup.
    /// </summary>
    public void CheckADCIncentive(bool success, string name, int amount)
    {
        GameObjectHelper.Instance.SetVideoAvailability();
        if (success)
        {
            GameData.Instance.data.Balance += ADCIncentive;
            for (int i = 0; i < GameObjectHelper.Instance.balText.Length; i++)
                GameObjectHelper.Instance.balText[i].text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
            GameData.Instance.Save();
            GameObjectHelper.Instance.ShowNotifPop(true);
        }
    }
}
