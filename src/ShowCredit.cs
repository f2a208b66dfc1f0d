/*
 * Opens the credits screen when this object is clicked while the game is at the main menu. It
 * plays a sound unless muted, fades this object out, reverses the background and button fades,
 * slides the play and store items up, then starts both credit containers after a delay. During the
 * transition the state is NONE and the collider is off. coll, called 1.5 s later, restores clicks
 * and sets the CREDITS state.
 */
using UnityEngine;

public class ShowCredit : MonoBehaviour {

	public TweenAlpha startShape;
	public TweenPosition startShapePosition;
	public TweenPosition LongBG;
	private TweenAlpha _self;
	public TweenPosition PlayPos;
	public TweenPosition StorePos;
	public TweenAlpha PlayAlpha;
	public TweenAlpha StoreAlpha;
	public TweenPosition CreditContainer1;
	public TweenPosition CreditContainer2;

	// Use this for initialization
	void Start () {
		// OnClick uses this cached tween, so Start must run before the first click.
		_self=GetComponent<TweenAlpha>();	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick(){
		// Any other state, including NONE during the transition, ignores the click.
		if(GameObjectHelper.Instance.gameState==GameState.MAINMENU){

			if (!GameObjectHelper.Instance.sound.mute) {
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.CreditSound);
			}

			collider.enabled=false;//reset to true in call method

			LongBG.enabled=true;
			LongBG.delay = 0.25f;//shape bkgnd
			LongBG.duration = 0.8f;
			LongBG.PlayReverse();

			_self.from=1;
			_self.to=0;
			_self.delay=0;
			_self.enabled=true;
			// Rewinding first makes the 1-to-0 fade replay on every visit, not only the first.
			_self.ResetToBeginning();
			_self.PlayForward();

			PlayPos.delay=PlayAlpha.delay=
						  StorePos.delay=StoreAlpha.delay=0;
			
			PlayAlpha.duration=StoreAlpha.duration=0.5f;
			
			PlayAlpha.enabled=true;
			PlayAlpha.PlayReverse();
			PlayPos.enabled=true;
			// The target is recomputed from the current position on each click, so y=-100 moves to
			// y=300.
			PlayPos.from=PlayPos.transform.localPosition;
			PlayPos.to=new Vector3(PlayPos.transform.localPosition.x,
			                       PlayPos.transform.localPosition.y+400f,
			                       PlayPos.transform.localPosition.z);
			PlayPos.ResetToBeginning();
			PlayPos.PlayForward();

			StoreAlpha.enabled=true;
			StoreAlpha.PlayReverse();
			StorePos.enabled=true;
			StorePos.from=StorePos.transform.localPosition;
			StorePos.to=new Vector3(StorePos.transform.localPosition.x,
			                       StorePos.transform.localPosition.y+400f,
			                       StorePos.transform.localPosition.z);
			StorePos.ResetToBeginning();
			StorePos.PlayForward();

			CreditContainer1.enabled=true;
			// 0.85 s starts the credits after the 0.5 s button fades have finished.
			CreditContainer1.delay = 0.85f;
			CreditContainer1.PlayForward();

			CreditContainer2.enabled=true;
			CreditContainer2.delay = 0.85f;
			CreditContainer2.PlayForward();
			GameObjectHelper.Instance.gameState=GameState.NONE;

			if(!GameObjectHelper.Instance.CreditPanel.activeSelf) 
				GameObjectHelper.Instance.CreditPanel.SetActive(true);

			// coll is called by name, so renaming that method silently breaks this call.
			Invoke("coll",1.5f);
		}
		
	}

	void coll(){
		collider.enabled=true;
		GameObjectHelper.Instance.gameState=GameState.CREDITS;
	}
}
