// Stand-in for the Android native plug-in: its event dispatcher and singletons, local
// notifications (printed), native dialogs (printed; the rate pop-up waits for the device's
// answer), Google Play sign-in (never connects here) and cloud save kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent
{
	public string name;
	public object data;

	public CEvent(string name, object data)
	{
		this.name = name;
		this.data = data;
	}
}

public class EventDispatcher : MonoBehaviour
{
	Dictionary<string, List<EventHandlerFunction>> plain = new Dictionary<string, List<EventHandlerFunction>>();
	Dictionary<string, List<DataEventHandlerFunction>> withData = new Dictionary<string, List<DataEventHandlerFunction>>();

	public void addEventListener(string eventName, EventHandlerFunction handler)
	{
		if (!plain.ContainsKey(eventName))
			plain[eventName] = new List<EventHandlerFunction>();
		plain[eventName].Add(handler);
	}

	public void addEventListener(string eventName, DataEventHandlerFunction handler)
	{
		if (!withData.ContainsKey(eventName))
			withData[eventName] = new List<DataEventHandlerFunction>();
		withData[eventName].Add(handler);
	}

	public void removeEventListener(string eventName, EventHandlerFunction handler)
	{
		if (plain.ContainsKey(eventName))
			plain[eventName].Remove(handler);
	}

	public void removeEventListener(string eventName, DataEventHandlerFunction handler)
	{
		if (withData.ContainsKey(eventName))
			withData[eventName].Remove(handler);
	}

	public void dispatch(string eventName)
	{
		dispatch(eventName, null);
	}

	public void dispatch(string eventName, object data)
	{
		// Copies, so that a listener may remove itself.
		if (plain.ContainsKey(eventName))
			foreach (EventHandlerFunction handler in plain[eventName].ToArray())
				handler();
		if (withData.ContainsKey(eventName))
			foreach (DataEventHandlerFunction handler in withData[eventName].ToArray())
				handler(new CEvent(eventName, data));
	}

	/// <summary>Dispatches on a later frame, as the device answers; lost if this object is gone.</summary>
	protected void DispatchLater(string eventName, object data)
	{
		PluginFrames.Later(delegate
		{
			if (this != null)
				dispatch(eventName, data);
		});
	}
}

public class SA_Singleton<T> : EventDispatcher where T : MonoBehaviour
{
	static T cachedInstance;

	static SA_Singleton()
	{
		Engine.Resetting += Reset;
	}

	static void Reset()
	{
		cachedInstance = null;
	}

	public static T instance
	{
		get
		{
			if (cachedInstance == null)
				cachedInstance = new GameObject(typeof(T).Name).AddComponent<T>();
			return cachedInstance;
		}
	}
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	public event Action<int> OnNotificationIdLoaded;

	int lastId;

	public void CancelAllLocalNotifications()
	{
		Debug.Log("notification: all cancelled");
	}

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		lastId++;
		Debug.Log("notification: #" + lastId + " in " + seconds + " s: " + title + " - " + message);
		return lastId;
	}

	public void LocadAppLaunchNotificationId()
	{
		// -1: the app was opened by hand, not from a notification.
		if (OnNotificationIdLoaded != null)
			OnNotificationIdLoaded(-1);
	}
}

public class AndroidMessage
{
	AndroidMessage()
	{
	}

	public static AndroidMessage Create(string title, string message)
	{
		Debug.Log("dialog: " + title + " - " + message);
		return new AndroidMessage();
	}
}

public class AndroidRateUsPopUp : MonoBehaviour
{
	public event Action<AndroidDialogResult> ActionComplete;

	string url;

	public static AndroidRateUsPopUp Create(string title, string message, string url)
	{
		AndroidRateUsPopUp popUp = new GameObject("AndroidRateUsPopUp").AddComponent<AndroidRateUsPopUp>();
		popUp.url = url;
		Debug.Log("dialog: " + title + " - " + message + " [Rate | Later | No]");
		return popUp;
	}

	/// <summary>The device's answer, sent to this object as a message: the index of the button.</summary>
	void OnRatePopUpCallBack(string buttonIndex)
	{
		AndroidDialogResult result;
		switch (buttonIndex)
		{
		case "0":
			// Opening the store page is only printed in this stub, whereas the plug-in opens the
			// URL when Rate is chosen.
			Debug.Log("open url: " + url);
			result = AndroidDialogResult.RATED;
			break;
		case "1":
			result = AndroidDialogResult.REMIND;
			break;
		case "2":
			result = AndroidDialogResult.DECLINED;
			break;
		default:
			return;
		}
		if (ActionComplete != null)
			ActionComplete(result);
		Destroy(gameObject);
	}
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	static GooglePlayConnection()
	{
		Engine.Resetting += Reset;
	}

	static void Reset()
	{
		state = GPConnectionState.STATE_DISCONNECTED;
	}

	public void connect()
	{
		Debug.Log("google: sign-in unavailable here");
	}
}

public class GoogleCloudResult
{
	public string stateDataString;
}

public class GoogleCloudManager : SA_Singleton<GoogleCloudManager>
{
	public void loadState(int key)
	{
		GoogleCloudResult result = new GoogleCloudResult();
		result.stateDataString = PlayerPrefs.GetString("cloud_state_" + key, "");
		DispatchLater("state_loaded", result);
	}

	public void updateState(int key, string data)
	{
		PlayerPrefs.SetString("cloud_state_" + key, data);
		GoogleCloudResult result = new GoogleCloudResult();
		result.stateDataString = data;
		DispatchLater("state_updated", result);
	}
}
