/*
 * OnClick plays the locked sound unless the shared audio source is muted, then always shows the
 * locked-chapter notice.
 */
using UnityEngine;

public class CheckLock : MonoBehaviour {
	void Start () {
	
	}

	void OnClick () {
		if(!GameObjectHelper.Instance.sound.mute) {
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.LockedSound);
		}
		GameObjectHelper.Instance.ShowSimpleNotif("Complete previous chapter to unlock this chapter");
	}
}
