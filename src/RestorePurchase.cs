using UnityEngine;

public class RestorePurchase : MonoBehaviour 
{
    public UILabel label;
    bool isSuccess;

	// Use this for initialization
	void Start () 
    {
        //Subscribe to Conflict state. Event will be dispatched if there are merging conflicts which could not be resolved on SDK level.
        SA_Singleton<GoogleCloudManager>.instance.addEventListener( "state_conflict", OnStateConflict );
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void OnClick()
    {
        // Block further clicks until coll runs, so restores cannot overlap.
        collider.enabled = false;
        label.text = "Restoring...";

        if (!GameBilling.isInited)
            GameBilling.init();

        // Handling of Google+ connect
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
            OnGoogleConnected ();
        } else {
            
            // start the connection process
            SA_Singleton<GooglePlayConnection>.instance.connect();
            SA_Singleton<GooglePlayConnection>.instance.addEventListener ("player_connected", OnGoogleConnected);
        }
        // Allow ten seconds for a result; if none arrives, coll re-enables the button and shows
        // the failure message.
        Invoke("coll", 10);
    }

    void coll()
    {
        if(isSuccess)
        {
            collider.enabled = true;
            isSuccess = false;
        }
        else
        {
            collider.enabled = true;
            AndroidMessage.Create("Restore failed", "Restore purchase can't be completed. Please try again later.");
        }
        label.text = "Restore\nPurchase";
    }

    // Google Connected
    void OnGoogleConnected () {

        SA_Singleton<GooglePlayConnection>.instance.removeEventListener ("player_connected", OnGoogleConnected);


        //Subscribe to result events.
        //STATE_UPDATED - Event will be dispatched when you call updateState method, if updade was succeseful
        //STATE_LOADED - Event will be dispatched when you call loadState method. 
        //STATE_RESOLVED - Event will be dispatched when results of conflict resolving will be sent to Google Cloud.
        SA_Singleton<GoogleCloudManager>.instance.addEventListener( "state_updated", OnStateUpdated );
        SA_Singleton<GoogleCloudManager>.instance.addEventListener( "state_loaded", OnStateUpdated );
        SA_Singleton<GoogleCloudManager>.instance.addEventListener( "state_resolved", OnStateUpdated );
        
        SA_Singleton<GoogleCloudManager>.instance.loadState(0);
    }

    void OnStateUpdated( CEvent e ) 
    {

        // Detach all three listeners so a single result is handled only once and repeated clicks
        // do not stack handlers.
        SA_Singleton<GoogleCloudManager>.instance.removeEventListener( "state_updated", OnStateUpdated );
        SA_Singleton<GoogleCloudManager>.instance.removeEventListener( "state_loaded", OnStateUpdated );
        SA_Singleton<GoogleCloudManager>.instance.removeEventListener( "state_resolved", OnStateUpdated );

        
        GoogleCloudResult result = e.data as GoogleCloudResult;
        isSuccess = true;
        // Cancel the pending timeout first, so it cannot fire later and report a failure after
        // this success.
        CancelInvoke("coll");
        coll();
        try
        {
            // A non-numeric or missing value is swallowed and leaves showAdvertisement unchanged;
            // 0 stays 0 and any other number becomes 1.
            int id = System.Convert.ToInt32(result.stateDataString);

            if(id == 0)
                GameData.Instance.data.showAdvertisement = 0;
            else
                GameData.Instance.data.showAdvertisement = 1;
        }
        catch{}

        // Runs whether or not the parse above succeeded.
        GameObjectHelper.Instance.NoAdsOwned();

        AndroidMessage.Create("Restore completed", "Your purchase has been restored. " );
    }


    //Conflict state. Event will be dispatched if there are merging conflicts which could not be resolved on SDK level.
    void OnStateConflict( CEvent e ) 
    {
    }
}
