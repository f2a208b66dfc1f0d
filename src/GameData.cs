/*
 * Loads, keeps and saves the player's progress through a single shared instance. On the first
 * Awake it schedules reminder notifications and reads the rate and newbie-sale flags from
 * PlayerPrefs. It then decrypts the Base64 AES blob stored under "data", using the key and IV
 * stored beside it, and maps the JSON onto GameDataModel; with nothing stored it starts a fresh
 * model instead. Save runs DoSave as a coroutine, which encrypts the current model and writes the
 * blob, key and IV back. Instance stays null until that first Awake has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameData : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake and cleared on quit; later copies leave it unchanged.
	/// </summary>
	private static GameData instance;
	public GameDataModel data;
	public int isRate;
	public int isNewbieSale;
	public DateTime remindRate;
	public DateTime newbieSaleLimit;
	
	void Awake(){
		// A second copy does nothing here, so only the first instance sets up notifications and
		// loads data.
		if (instance!=null) {
		}
		else{
			instance=this;
			
			// Cancelling first stops reminders from stacking up across launches; the four delays
			// are 1, 5, 12 and 30 days, given in seconds.
			AndroidNotificationManager.instance.CancelAllLocalNotifications();
			AndroidNotificationManager.instance.ScheduleLocalNotification("Fun Fact", "A puzzle a day keep mind fresh", 24*3600);
			AndroidNotificationManager.instance.ScheduleLocalNotification("Fun Fact", "A puzzle a day keep mind fresh", 5*24*3600);
			AndroidNotificationManager.instance.ScheduleLocalNotification("Fun Fact", "A puzzle a day keep mind fresh", 12*24*3600);
			AndroidNotificationManager.instance.ScheduleLocalNotification("Fun Fact", "A puzzle a day keep mind fresh", 30*24*3600);
			// Subscribes before requesting the launch notification id, so OnNotificationIdLoaded
			// can receive the reply.
			AndroidNotificationManager.instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
			AndroidNotificationManager.instance.LocadAppLaunchNotificationId ();
			
			// A missing "data" key marks a first run; this is checked before the Save call at the
			// end of Awake writes it.
			if(!PlayerPrefs.HasKey("data")){
				GameObjectHelper.Instance.isFirstRun = true;
				GA.API.User.NewUser(GA_User.Gender.Unknown, null, null, string.Empty, string.Empty, "Android", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			}
			
			//Rate Checking
			if(PlayerPrefs.HasKey("isRate")){
				isRate = PlayerPrefs.GetInt("isRate");
			}
			else{
				isRate = 0;
			}
			
			if(PlayerPrefs.HasKey("remindRate")){
				remindRate = DateTime.Parse(PlayerPrefs.GetString("remindRate"));
			}
			else{
				// Without a stored date, the first rate reminder is set 30 minutes after this
				// launch and persisted.
				remindRate = System.DateTime.Now.AddMinutes(30);
				PlayerPrefs.SetString("remindRate", remindRate.ToString());
			}
			//End - Rate Checking
			//Newbie Sale Checking
			if(PlayerPrefs.HasKey("isNewbieSale") && PlayerPrefs.HasKey("newbieSaleLimit")){
				isNewbieSale = PlayerPrefs.GetInt("isNewbieSale");
				newbieSaleLimit = DateTime.Parse(PlayerPrefs.GetString("newbieSaleLimit"));

				if(isNewbieSale == 1){
					GameObjectHelper.Instance.StartCoroutine("NewbieSale");
				}
			}
			else{
				PlayerPrefs.SetInt("isNewbieSale", 0);
				PlayerPrefs.SetString("newbieSaleLimit", DateTime.Now.ToString());
			}
			//End - Newbie Sale Checking
			
			string dataString = PlayerPrefs.GetString ("data", string.Empty);
			string key        = PlayerPrefs.GetString ("bonus", string.Empty);
			string iv         = PlayerPrefs.GetString ("power", string.Empty);
			
			// An empty string means nothing has been saved yet, so a new model is built instead.
			if(dataString!=string.Empty){
				byte[] decryptedData    = Convert.FromBase64String(dataString);
				System.Security.Cryptography.AesManaged myAes = new System.Security.Cryptography.AesManaged();
				// The finally block disposes the AES object even if key parsing, decryption or
				// JSON mapping throws; the exception still propagates.
				try
				{
					myAes.Key = Convert.FromBase64String(key);
					myAes.IV = Convert.FromBase64String(iv);
					string dataJson = AesExample.DecryptStringFromBytes_Aes(decryptedData, myAes.Key, myAes.IV);
					instance.data = LitJson.JsonMapper.ToObject<GameDataModel>(dataJson);
					GameObjectHelper.Instance.NoAdsOwned ();
					GameObjectHelper.Instance.DoublerOwned ();
					// Resets the login date to this launch after loading; the ad date is kept.
					instance.data.lastLogin = DateTime.Now;
				}
				finally
				{
					if (myAes != null)
						myAes.Dispose();
				}
			}
			else{
				instance.data = new GameDataModel();
			}
			GameBilling.init();
			GameObjectHelper.Instance.UpdateItemText();
			
			// Music and sound default to on (1); a stored 0 toggles each one once at startup.
			int gmusic = PlayerPrefs.GetInt("music", 1);
			int gsound = PlayerPrefs.GetInt("sound", 1);
			
			if(gmusic == 0){
				GameObjectHelper.Instance.ToggleMusic();
			}
			
			if(gsound == 0){
				GameObjectHelper.Instance.ToggleSound();
			}
			// Saving right away persists a fresh model, or the new lastLogin, under a newly
			// generated key and IV.
			Save();
		}
	}
	
	public static GameData Instance{
		get{
			return instance;
		}
	}
	
	
	public void OnApplicationQuit(){
		instance = null;
	}
	
	void OnNotificationIdLoaded (int notificationid)
	{
		// Other ids are bucketed by remainder mod 4, so 5 logs First and 8 logs Fourth; a negative
		// id other than -1 gives a negative remainder and logs nothing.
		if (notificationid == -1) {
			//if manual open
			GA.API.Design.NewEvent ("Retention:Manual",1f);
		} else if (notificationid % 4 == 1) {
			//if open from first notification
			GA.API.Design.NewEvent ("Retention:First",1f);
		} else if (notificationid % 4 == 2) {
			//if open from second notification
			GA.API.Design.NewEvent ("Retention:Second",1f);
		} else if (notificationid % 4 == 3) {
			//if open from third notification
			GA.API.Design.NewEvent ("Retention:Third",1f);
		} else if (notificationid % 4 == 0) {
			//if open from fourth notification
			GA.API.Design.NewEvent ("Retention:Fourth",1f);
		}
	}
	
	IEnumerator DoSave(){
		string data = LitJson.JsonMapper.ToJson(Instance.data);
		// A new AesManaged generates its own key and IV, so each save encrypts under new values
		// and stores them under "bonus" and "power" beside the data.
		using (System.Security.Cryptography.AesManaged myAes = new System.Security.Cryptography.AesManaged()){
			byte[] encrypted = AesExample.EncryptStringToBytes_Aes(data, myAes.Key, myAes.IV);
			string encryptedData = Convert.ToBase64String(encrypted);
			PlayerPrefs.SetString ("data", encryptedData);
			PlayerPrefs.SetString("bonus", Convert.ToBase64String(myAes.Key));
			PlayerPrefs.SetString("power", Convert.ToBase64String(myAes.IV));
			// All writes happen before this first yield, in the coroutine's first step.
			yield return null;
		}
	}
	
	public void Save(){
		StartCoroutine("DoSave");
	}
	
	[Serializable]
	public class GameDataModel{
		public List<int> UnlockedSet;
		public int[] ClearedStage;
		public decimal Balance;
		public int colorSolution; //solved by using color
		public int trackback;
		public int pointDoubler;
		public int CurrentSet;
		public int isBonusA = 0;
		public int isBonusB = 0;
		public int isSynced = 0;
		public DateTime lastLogin;
		public DateTime lastAdDate;
		public int AdsLimit;
		public int showAdvertisement = 1;
	
		public GameDataModel(){
			UnlockedSet = new List<int>();
			UnlockedSet.Add(1);
			// Stage progress is a fixed array of 1000 zeros, and only set 1 starts unlocked.
			ClearedStage = new int[1000];
			for(int i=0;i<1000;i++){
				ClearedStage[i]=0;
			}
			Balance = 0;
			colorSolution = 0;
			trackback = 0;
			showAdvertisement = 1;
			pointDoubler = 0;
			CurrentSet = 1;
			isBonusA = 0;
			isBonusB = 0;
			isSynced = 0;
			lastLogin = System.DateTime.Now;
			lastAdDate = System.DateTime.Now;
		}
	}
}
