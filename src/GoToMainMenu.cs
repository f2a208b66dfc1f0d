/*
 * Runs the switch from the title screen to the main menu when this object is clicked, through
 * NGUI's OnClick message. The one handler retargets and restarts tweens wired in the inspector:
 * the title pieces fade out and rise, the background and this object's own fade play forward, the
 * play, store and credit controls are switched on, and then the shared game state becomes
 * MAINMENU.
 */
using UnityEngine;

public class GoToMainMenu : MonoBehaviour {

	// Animation
    public TweenAlpha startShape;
    public TweenAlpha nameAlpha;
    public TweenAlpha shardAlpha;

    public TweenPosition startShapePosition;
    public TweenPosition namePos;
    public TweenPosition shardPos;


    public TweenPosition LongBG;

    public TweenAlpha _self;

    public TweenPosition PlayPos;
    public TweenPosition StorePos;
    public TweenAlpha PlayAlpha;
    public TweenAlpha StoreAlpha;

    public TweenAlpha CreditAlpha;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    private void OnClick()
    {
        if (!GameObjectHelper.Instance.sound.mute)
        {
            GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.TitleSound);
        }
        // Turned off before any tween starts, and this class never turns it back on, so a second
        // click cannot restart the sequence.
        this.collider.enabled = false;

        // Each title piece follows the same steps: set from, to, duration and delay, enable it,
        // then call ResetToBeginning so it replays from its from value even if it has run before.
        // The staggered delays of 0.15s for the shard, 0.3s for the name and 0.4s for the shape
        // make the pieces fade one after another.
        startShape.from = 1;
        startShape.to = 0;
        startShape.duration = 0.5f;
        startShape.delay = 0.4f;
        startShape.enabled = true;
        startShape.ResetToBeginning();

        // Rises 250 units from where it sits now. For example, a local y of -100 tweens to 150
        // over one second, and x and z stay the same.
        startShapePosition.from = startShapePosition.transform.localPosition;
        startShapePosition.to = new Vector3(startShapePosition.transform.localPosition.x, startShapePosition.transform.localPosition.y + 250, startShapePosition.transform.localPosition.z);
        startShapePosition.duration = 1f;
        startShapePosition.delay = 0f;
        startShapePosition.enabled = true;
        startShapePosition.ResetToBeginning();


        nameAlpha.from = 1;
        nameAlpha.to = 0;
        nameAlpha.duration = 0.5f;
        nameAlpha.delay = 0.3f;
        nameAlpha.enabled = true;
        nameAlpha.ResetToBeginning();

        namePos.from = namePos.transform.localPosition;
        namePos.to = new Vector3(namePos.transform.localPosition.x, namePos.transform.localPosition.y + 250, namePos.transform.localPosition.z);
        namePos.duration = 1f;
        namePos.delay = 0.3f;
        namePos.enabled = true;
        namePos.ResetToBeginning();


        shardAlpha.from = 1;
        shardAlpha.to = 0;
        shardAlpha.duration = 0.5f;
        shardAlpha.delay = 0.15f;
        shardAlpha.enabled = true;
        shardAlpha.ResetToBeginning();

        shardPos.from = shardPos.transform.localPosition;
        shardPos.to = new Vector3(shardPos.transform.localPosition.x, shardPos.transform.localPosition.y + 250, shardPos.transform.localPosition.z);
        shardPos.duration = 1f;
        shardPos.delay = 0f;
        shardPos.enabled = true;
        shardPos.ResetToBeginning();


        LongBG.enabled = true;
        LongBG.delay = 0;
        LongBG.duration = 1.5f;
        LongBG.PlayForward();

        _self.enabled = true;
        _self.PlayForward();

        // These are only enabled here, so they keep whatever from, to and timing they already
        // hold.
        PlayAlpha.enabled = true;
        PlayPos.enabled = true;
        StoreAlpha.enabled = true;
        StorePos.enabled = true;

        CreditAlpha.from = 0;
        CreditAlpha.to = 1;
        CreditAlpha.duration = 1f;
        CreditAlpha.enabled = true;
        CreditAlpha.PlayForward();
        CreditAlpha.ResetToBeginning();
        CreditAlpha.PlayForward();

        GameObjectHelper.Instance.gameState = GameState.MAINMENU;
    }
}
