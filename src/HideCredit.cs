/*
 * Closes the credits screen and brings back the main menu controls, but only while the state is
 * CREDITS. It plays the two credit containers backwards, slides the play and store controls up
 * into place and fades the credit button back in. The state is held at NONE for 0.8 seconds, then
 * coll restores MAINMENU and the collider.
 */
using UnityEngine;

public class HideCredit : MonoBehaviour {

    // Animation
    public TweenAlpha startShape;
    public TweenPosition startShapePosition;


    public TweenPosition LongBG;
    public TweenAlpha CreditButton;

    public TweenPosition PlayPos;
    public TweenPosition StorePos;
    public TweenAlpha PlayAlpha;
    public TweenAlpha StoreAlpha;

    public TweenPosition CreditContainer1;
    public TweenPosition CreditContainer2;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void OnClick()
    {
        if (GameObjectHelper.Instance.gameState != GameState.CREDITS)
        {
            return;
        }
        if (!GameObjectHelper.Instance.sound.mute)
        {
            GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);
        }
        this.collider.enabled = false;

        LongBG.enabled = true;
        LongBG.delay = 0.3f;
        LongBG.duration = 0.8f;
        LongBG.PlayForward();


        // Play slides from y -200 to 0 after 0.5s. Store follows after 1s, moving from -700 to
        // -500. Each fade starts with the same delay as its slide.
        PlayPos.delay = PlayAlpha.delay = 0.5f;
        PlayAlpha.duration = StoreAlpha.duration = 0.5f;
        PlayAlpha.enabled = true;
        PlayAlpha.PlayForward();
        PlayPos.enabled = true;
        PlayPos.from = new Vector3(0, -200, 0);
        PlayPos.to = Vector3.zero;
        PlayPos.ResetToBeginning();
        PlayPos.PlayForward();

        StorePos.delay = StoreAlpha.delay = 1;
        StoreAlpha.enabled = true;
        StoreAlpha.PlayForward();
        StorePos.enabled = true;
        StorePos.from = new Vector3(0, -700, 0);
        StorePos.to = new Vector3(0, -500, 0);
        StorePos.ResetToBeginning();
        StorePos.PlayForward();

     

        // Played backwards, so both containers go back to their from positions.
        this.CreditContainer1.enabled = true;
        CreditContainer1.delay = 0f;
        CreditContainer1.PlayReverse();

        this.CreditContainer2.enabled = true;
        CreditContainer2.delay = 0f;
        CreditContainer2.PlayReverse();

        CreditButton.from = 0;
        CreditButton.to = 1;
        CreditButton.delay = 0.7f;
        CreditButton.enabled = true;
        CreditButton.ResetToBeginning();
        CreditButton.PlayForward();

        // While the state is NONE, this handler and the stage buttons ignore clicks until coll
        // runs.
        GameObjectHelper.Instance.gameState = GameState.NONE;
        Invoke("coll", 0.8f);
    }

    private void coll()
    {
        this.collider.enabled = true;
        GameObjectHelper.Instance.gameState = GameState.MAINMENU;
    }
}
