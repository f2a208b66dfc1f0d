using UnityEngine;

/// <summary>
/// Back buttons of the stores and popups, and the quit and cancel buttons of the confirm box.
/// </summary>
public class PanelButtonController : MonoBehaviour {
	public enum Panel
	{
		Store,
		Store2,
		InsufficientPop,
		NotifPop,
		ConfirmBox
	}
	public Panel panel;
	public bool show;

	void OnClick(){
		if(!GameObjectHelper.Instance.sound.mute){GameObjectHelper.Instance.sound.PlayOneShot(show ? GameObjectHelper.Instance.Etc : GameObjectHelper.Instance.BackSound);}
		if(panel == Panel.Store) GameObjectHelper.Instance.ShowStore(show);
		else if(panel == Panel.Store2) GameObjectHelper.Instance.ShowStore2(show);
		else if(panel == Panel.InsufficientPop) GameObjectHelper.Instance.ShowInsufficientPop(show);
		else if(panel == Panel.NotifPop) GameObjectHelper.Instance.ShowNotifPop(show);
		else GameObjectHelper.Instance.ShowConfirmBox(show);
	}
}
