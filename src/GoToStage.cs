/*
 * Starts a stage when a stage button is clicked. It hides the other buttons and menus, sweeps
 * three pairs of shapes in, loads the stage, sweeps them back out and then moves the piece panel
 * to fit the stage. OnClick starts the first sweep and calls delayexpand, which resets the ad
 * timers and starts the ex coroutine. ex waits 1.5 seconds, restores this button, hides the menu
 * panels, calls LoadStage, reverses the sweep, and schedules tweenCam and BlackPanelStatic. On the
 * first run the sound and fades are skipped, and ex clears that flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoToStage : MonoBehaviour {

	/// <summary>
	/// Written into GameStageController's stageNumber on click. tweenCam reads most of the stage
	/// size from the stage definition at this index.
	/// </summary>
	public int stagenumber = 0;
    public bool isFinished = false;

    public List<TweenAlpha> alpha;
    public TweenScale Cube;
    public TweenScale Black;
    public TweenPosition Black1Pos;
    public TweenPosition Black2Pos;
    public TweenPosition White1Pos;
    public TweenPosition White2Pos;
    public TweenPosition Grey1Pos;
    public TweenPosition Grey2Pos;
    public TweenRotation Black1Rot;
    public TweenRotation Black2Rot;
    public TweenRotation White1Rot;
    public TweenRotation White2Rot;
    public TweenRotation Grey1Rot;
    public TweenRotation Grey2Rot;
    /// <summary>
    /// Both are fetched from this object in Start, and OnClick and ex use them without a null
    /// check.
    /// </summary>
    private TweenAlpha myalpha;
    private TweenPosition mypos;

    private EventDelegate a;
    private EventDelegate b;
    private EventDelegate c;

    /// <summary>
    /// OnClick copies mypos's from and to here before the normal path retargets mypos to (385,
    /// -480, 0). ex puts the copies back and leaves the button parked at to.
    /// </summary>
    private Vector3 from;
    private Vector3 to;
	// Use this for initialization
	void Start () {
        myalpha = this.GetComponent<TweenAlpha>();
        mypos = this.GetComponent<TweenPosition>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick()
    {
        // TITLE and NONE both block the click. Setting NONE right after this makes every later
        // click on any stage button return here until the state changes.
        if (GameObjectHelper.Instance.gameState == GameState.TITLE || GameObjectHelper.Instance.gameState == GameState.NONE)
        {
            return;
        }
        GameObjectHelper.Instance.gameState = GameState.NONE;

        GameObjectHelper.Instance.CurrentBack.collider.enabled = false;

        GameObjectHelper.Instance.BulletAlpha.delay = 0;

        from = mypos.from;
        to = mypos.to;
        // On the first run there is no sound and no fade-out; the other buttons' alpha tweens are
        // only reset to their start.
        if (!GameObjectHelper.Instance.isFirstRun)
        {
            if (!GameObjectHelper.Instance.sound.mute)
            {
                GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StageSound);
            }
            GameObjectHelper.Instance.ShowStoreTop(false);
            GameObjectHelper.Instance.ShowBullet(false);
            
            // Every other stage button fades out backwards at once. This button's own alpha tween
            // is skipped so that the button can fly off instead.
            for (int i = 0; i < alpha.Count; i++)
            {
                if (alpha[i] != myalpha)
                {
                    alpha[i].delay = 0;
                    alpha[i].enabled = true;
                    alpha[i].PlayReverse();
                }
            }

            mypos.from = this.transform.localPosition;
            mypos.to = new Vector3(385, -480, 0);

            mypos.duration = 0.4f;
            mypos.delay = 0.1f;
            mypos.enabled = true;
            mypos.ResetToBeginning();

            // Turned off so the panel redraws the moving button. ex turns it back on after its
            // wait.
            this.transform.parent.GetComponent<UIPanel>().widgetsAreStatic = false;
        }
        else
        {
            for (int i = 0; i < alpha.Count; i++)
            {
                if (alpha[i] != myalpha)
                {
                    alpha[i].ResetToBeginning();
                }
            }
        }



        GameObjectHelper.Instance.BlackPanel.widgetsAreStatic = false;
        // 1st step

        White1Rot.enabled = White1Pos.enabled = White2Rot.enabled = White2Pos.enabled = true;
        // Sweep in: the white pair starts at 0.65s, grey at 0.8s and black at 0.95s, each lasting
        // 0.5s. The black pair therefore lands at 1.45s, just before ex ends its 1.5s wait.
        White1Rot.delay = White1Pos.delay = White2Rot.delay = White2Pos.delay = 0.65f;
        White1Rot.duration = White1Pos.duration = White2Rot.duration = White2Pos.duration = 0.5f;
        White1Rot.PlayForward();
        White2Rot.PlayForward();
        White1Pos.PlayForward();
        White2Pos.PlayForward();

        Grey1Rot.enabled = Grey1Pos.enabled = Grey2Rot.enabled = Grey2Pos.enabled = true;
        Grey1Rot.delay = Grey1Pos.delay = Grey2Rot.delay = Grey2Pos.delay = 0.8f;
        Grey1Rot.duration = Grey1Pos.duration = Grey2Rot.duration = Grey2Pos.duration = 0.5f;
        Grey1Rot.PlayForward();
        Grey2Rot.PlayForward();
        Grey1Pos.PlayForward();
        Grey2Pos.PlayForward();

        Black1Rot.enabled = Black1Pos.enabled = Black2Rot.enabled = Black2Pos.enabled = true;
        Black1Rot.delay = Black1Pos.delay = Black2Rot.delay = Black2Pos.delay = 0.95f;
        Black1Rot.duration = Black1Pos.duration = Black2Rot.duration = Black2Pos.duration = 0.5f;
        Black1Rot.PlayForward();
        Black2Rot.PlayForward();
        Black1Pos.PlayForward();
        Black2Pos.PlayForward();

        delayexpand();

        this.transform.FindChild("Stars").GetComponent<UISprite>().alpha = 0;
        GameStageController.Instance.stageNumber = stagenumber;
        // Gives the index of the set that holds the chosen stage. For example, with 10 stages per
        // set, stage 25 gives 2, so the scroll items at 1 and 3 are turned off. The bounds checks
        // skip a neighbour that would fall below 0 or past the end of the list.
        int ownerCategory = Mathf.FloorToInt(GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets);
        if (ownerCategory - 1 >= 0)
        {
            GameObjectHelper.Instance.ScrollViewItem[ownerCategory - 1].gameObject.SetActive(false);
        }
        if (ownerCategory + 1 < GameObjectHelper.Instance.ScrollViewItem.Count)
        {
            GameObjectHelper.Instance.ScrollViewItem[ownerCategory + 1].gameObject.SetActive(false);
        }
    }

    private void delayexpand()
    {
        // Zeroes the four ad timers only while isAdmobStarted is false. Setting the flag makes
        // later calls skip this for as long as it stays true.
        if (!AdsController.Instance.isAdmobStarted)
        {
            AdsController.Instance.AdmobTimer = 0;
            AdsController.Instance.VungleTimer = 0;
            AdsController.Instance.ADCTimer = 0;
            AdsController.Instance.AdBuddizTimer = 0;
            AdsController.Instance.isAdmobStarted = true;
        }

        // On the first run this also shows the stage list container and sets three of the timers
        // to -60; AdBuddizTimer keeps its value.
        if (GameObjectHelper.Instance.isFirstRun)
        {
            GameObjectHelper.Instance.CurrentStageListContainer.SetActive(true);
            
            AdsController.Instance.AdmobTimer = -60;
            AdsController.Instance.VungleTimer = -60;
            AdsController.Instance.ADCTimer = -60;
        }
        // The coroutine is started by its name, so the method ex must keep that name.
        StartCoroutine("ex");
    }

    private void black()
    {
        Black.RemoveOnFinished(a);

        Black.gameObject.SetActive(true);
        Black.from = new Vector3(110, 0.1f, 1);
        Black.to = new Vector3(110, 117f, 1);
        Black.duration = 0.5f;
        Black.delay = 0.2f;
        Black.enabled = true;
        Black.ResetToBeginning();

        b = new EventDelegate(this, "expand");
        Black.onFinished.Add(b);
    }

    private void expand()
    {
        StartCoroutine("ex");
    }

    /// <summary>
    /// Second half of the launch. It runs once the 1.5 second wait is over, after the sweep-in has
    /// landed.
    /// </summary>
    private IEnumerator ex()
    {
        // Cleared before the wait, so the next launch takes the normal path.
        GameObjectHelper.Instance.isFirstRun = false;
        // 2nd step

        yield return new WaitForSeconds(1.5f);
        
        // Static drawing is restored, and the Stars sprite that OnClick hid is shown again.
        this.transform.parent.GetComponent<UIPanel>().widgetsAreStatic = true;

        this.transform.FindChild("Stars").GetComponent<UISprite>().alpha = 1;
        GameObjectHelper.Instance.SaleIcon.ResetToBeginning();

        // All three panels move to the same fixed point before LoadStage. tweenCam later passes an
        // offset to TweenPiecePanel.
        GameObjectHelper.Instance.PiecePanel.localPosition = new Vector3(750f, 1050f, 0);
        GameObjectHelper.Instance.DummyLinePanel.localPosition = new Vector3(750f, 1050f, 0);
        GameObjectHelper.Instance.CheckerPanel.localPosition = new Vector3(750f, 1050f, 0);

        // The alpha tween is set to fade from 0 to 1, and mypos gets back the values saved in
        // OnClick.
        myalpha.from = 0;
        myalpha.to = 1;

        myalpha.ResetToBeginning();

        mypos.from = from;
        mypos.to = to;

        myalpha.ResetToBeginning();

        // The button is parked at the saved to position with alpha 0, so it stays invisible while
        // the stage is shown.
        transform.localPosition = to;
        this.GetComponent<UIWidget>().alpha = 0f;

        // The menu parts are hidden and the stage is loaded while the shapes are still in place
        // from the sweep-in.
        GameObjectHelper.Instance.CurrentPanel.SetActive(false);
        GameObjectHelper.Instance.CurrentStageListContainer.SetActive(false);
        GameObjectHelper.Instance.CurrentPanelLine.SetActive(false);
        GameObjectHelper.Instance.CurrentNav.SetActive(false);
        GameObjectHelper.Instance.CurrentNote.SetActive(false);
        GameObjectHelper.Instance.CreditPanel.SetActive(false);
        GameStageController.Instance.LoadStage();

        // Sweep out in reverse order: black at 0.15s, grey at 0.3s and white at 0.45s, each taking
        // 0.5s, so the white pair is back by 0.95s.
        White1Rot.enabled = White1Pos.enabled = White2Rot.enabled = White2Pos.enabled = true;
        White1Rot.delay = White1Pos.delay = White2Rot.delay = White2Pos.delay = 0.45f;
        White1Rot.duration = White1Pos.duration = White2Rot.duration = White2Pos.duration = 0.5f;
        White1Rot.PlayReverse();
        White2Rot.PlayReverse();
        White1Pos.PlayReverse();
        White2Pos.PlayReverse();

        Grey1Rot.enabled = Grey1Pos.enabled = Grey2Rot.enabled = Grey2Pos.enabled = true;
        Grey1Rot.delay = Grey1Pos.delay = Grey2Rot.delay = Grey2Pos.delay = 0.3f;
        Grey1Rot.duration = Grey1Pos.duration = Grey2Rot.duration = Grey2Pos.duration = 0.5f;
        Grey1Rot.PlayReverse();
        Grey2Rot.PlayReverse();
        Grey1Pos.PlayReverse();
        Grey2Pos.PlayReverse();

        Black1Rot.enabled = Black1Pos.enabled = Black2Rot.enabled = Black2Pos.enabled = true;
        Black1Rot.delay = Black1Pos.delay = Black2Rot.delay = Black2Pos.delay = 0.15f;
        Black1Rot.duration = Black1Pos.duration = Black2Rot.duration = Black2Pos.duration = 0.5f;
        Black1Rot.PlayReverse();
        Black2Rot.PlayReverse();
        Black1Pos.PlayReverse();
        Black2Pos.PlayReverse();

        // BlackPanel stays non-static for 3s, well past the 0.95s sweep. tweenCam fires at 0.55s,
        // while the grey and white pairs are still moving.
        Invoke("BlackPanelStatic", 3f);
        Invoke("tweenCam", 0.55f);
        yield return null;
    }
    private void BlackPanelStatic()
    {
        GameObjectHelper.Instance.BlackPanel.widgetsAreStatic = true;
    }
    private void tweenCam()
    {
        // Works out the value passed to TweenPiecePanel from the stage size. When both sides are
        // under 5, or the width is at least the height, the value is the width times 330, and any
        // width under 3 is raised to 990. For example, a 4 by 3 stage gives 1320 and a 2 by 2
        // stage gives 990.
        if (GameStageController.Instance.stageList.stageDefinition[GameStageController.Instance.stageNumber].stageSize.x < 5 && GameStageController.Instance.stageList.stageDefinition[GameStageController.Instance.stageNumber].stageSize.y < 5)
        {
            float adjust = (GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x < 3) ? 990 : ((GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x) * 330);
            GameObjectHelper.Instance.TweenPiecePanel(adjust);
        }
        else 
        {
            if (GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x >= GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.y) // use x axis
            {
                float adjust = (GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x < 3) ? 990 : ((GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x) * 330);
                GameObjectHelper.Instance.TweenPiecePanel(adjust);
            }
            else
            {
                // A stage exactly one taller than it is wide still uses its width. For example, a
                // 5 by 6 stage gives 5 times 330, which is 1650.
                if (GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x - GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.y == -1)
                {
                    float adjust = (GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x < 3) ? 990 : ((GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x) * 330);
                    GameObjectHelper.Instance.TweenPiecePanel(adjust);
                    return;
                }
                float compareratio;

                // Taller screens add a smaller margin to the height. Above 1.7 it is 1.2 (a 1920
                // by 1080 screen gives 1.78), above 1.65 it is 1.4, and otherwise 2.5.
                if ((Screen.height / (float)Screen.width) > 1.7)
                    compareratio = 1.2f;
                else if ((Screen.height / (float)Screen.width) > 1.65)
                    compareratio = 1.4f;
                else
                    compareratio = 2.5f;

                // For example, a height of 8 on a 1.78 screen gives (8 + 1.2) times 330, which is
                // 3036, then times 1125 over 2000, which is 1707.75.
                float adjust2 = ((GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.y + compareratio) * 330) * 1125 / 2000;
                GameObjectHelper.Instance.TweenPiecePanel(adjust2);
                return;
            }
        }
    }
}
