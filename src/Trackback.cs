/*
 * Implements a draggable item that, when dropped on a game piece, undoes every recorded move of
 * that piece's target colour and spends one item. The drop handler checks the game state, the item
 * count and the piece. It then walks the parallel solution and colorsolution lists, removing
 * matching moves from the pieces and finding the checker sprites that linked consecutive matched
 * pieces. With Animate off, those checkers are hidden at once and ColorCheck runs. With Animate
 * on, StartAnimate shrinks the checkers one at a time in reverse order, pools them and lowers the
 * move count before returning to play.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Trackback : UIDragDropItem {

	/// <summary>
	/// Resting local position captured in Start; every release and every Reset snaps back to it.
	/// </summary>
	Vector3 pos;

	public bool Animate = false;
	public float speed = 2;

    public UIPanel container;

	/// <summary>
	/// Filled by the drop handler and read by StartAnimate: checker sprites to shrink, their
	/// starting widths at the same indices, and the pieces whose moves were removed.
	/// </summary>
	List<UISprite> chk;
	List<float> chksize;
	List<GamePieceController> piece;

    public BoxCollider MenuCollider;
    public bool OneTimePass;

	int dist = 330;

    protected override void Start()
    {
		base.Start ();
		pos = transform.localPosition;
	}

    public void Reset()
    {
        OneTimePass = false;
        transform.localPosition = pos;
    }

    protected override void OnDragDropStart()
    {
        // Dragging is allowed only during play or while a tutorial pass is pending. The panel's
        // static flag is cleared so the panel tracks the moving widget.
        if(GameObjectHelper.Instance.gameState == GameState.IN_GAME || OneTimePass)
        {
            container.widgetsAreStatic = false;
            base.OnDragDropStart();
        }
    }

    IEnumerator re()
    {
        // The static flag is restored one frame after release, once the snap back to pos has been
        // applied.
        yield return null;
        container.widgetsAreStatic = true;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
		transform.localPosition = pos;
        StartCoroutine("re");
        base.OnDragDropRelease(surface);


		if(GameObjectHelper.Instance.isPause) return;

        // The item is consumed only after every check below passes; with none left, the store
        // opens instead.
        if (GameData.Instance.data.trackback < 1)
        {
            GameObjectHelper.Instance.ShowSimpleNotif("Not enough Item");
            GameObjectHelper.Instance.UpdateItemText();
            GameObjectHelper.Instance.ShowStore(true);
			if(!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
			return;
        }

		if (surface != null)
        {
            GamePieceController hit = surface.GetComponent<GamePieceController>();
			if(hit != null)
			{
				// Rainbow pieces and hint pieces are rejected with the failure sound, and only the
				// rainbow case shows a message.
				if(hit.targetcolor == "rainbow")
				{
                    GameObjectHelper.Instance.ShowSimpleNotif("[ffb628]Traceback[-] can only be used on either blue, orange, or red piece");
					if(!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
					return;
				}

                if(hit.isHint)
                {
                    if (!GameObjectHelper.Instance.sound.mute)
                        GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
                    return;
                }
                

				

			    string ret = string.Empty;
			    if(hit.targetcolor != "rainbow")
			    {
			        ret = hit.targetcolor;
                }
			    else
			    {
                    for (int i = 0; i < GameStageController.Instance.colorList.Count; i++)
                    {
				        if(!GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.colorList[i]))
				        {
					        ret = GameStageController.Instance.colorList[i];
					        break;
				        }
			        }
			    }
				
				
				
				// Check if there is anything to return
				if(ret == string.Empty)
				{
                    GameObjectHelper.Instance.ShowSimpleNotif("There is no moves to be returned");
					if(!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
					return;
				}

				// Check if returned color still there
				if(!GameStageController.Instance.colorsolution.Contains(ret))
				{
					if(!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
					return;
				}

                if (OneTimePass)
                {
                    OneTimePass = false;
                    GameObjectHelper.Instance.StartCoroutine("tutorialloop");
                }
                

                GameStageController.Instance.currentcolor = ret;
                GameData.Instance.data.trackback--;
                GameData.Instance.Save();

                // The event encodes set and stage as two-digit numbers. For example, stageNumber
                // 25 with StagePerSets 12 gives set 25/12+1 = 3 and stage 25%12+1 = 2, producing
                // "Item:Used:Traceback:03:02".
                GA.API.Design.NewEvent("Item:Used:Traceback:" + (Mathf.FloorToInt(GameStageController.Instance.stageNumber/GameStageController.Instance.StagePerSets) + 1).ToString("D2") + ":" + ((GameStageController.Instance.stageNumber%GameStageController.Instance.StagePerSets) + 1).ToString("D2"), 1);


                GameObjectHelper.Instance.UpdateItemText();
				if(!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.TracebackSound);
				
				chk = new List<UISprite>();
				chksize = new List<float>();
				piece = new List<GamePieceController> ();
				List<Transform> temp = new List<Transform> ();



				for (int i = 0; i < GameStageController.Instance.colorsolution.Count; i++) {
					
					// solution stores 1-based piece numbers as strings, so subtracting one gives
					// the CachedGamePiece index; "3" maps to index 2.
					var ind = Convert.ToInt32(GameStageController.Instance.solution[i])-1;
					// A move counts only if the piece still holds the colour. Matched entries are
					// marked "deleted" instead of being removed, so this loop's indices stay valid
					// until the RemoveAll cleanup.
					if(GameStageController.Instance.colorsolution[i] == ret && GameStageController.Instance.CachedGamePiece[ind].currentcolor.Contains(ret)){
						GameStageController.Instance.solution[i] = "deleted";
						GameStageController.Instance.colorsolution[i] = "deleted";
						GameStageController.Instance.CachedGamePiece[ind].currentcolor.Remove(ret);

						if(Animate){
							piece.Add(GameStageController.Instance.CachedGamePiece[ind]);
						}else{
							GameStageController.Instance.CachedGamePiece[ind].order--;
							GameStageController.Instance.CachedGamePiece[ind].isFinished = false;
						}
						GameStageController.Instance.CachedGamePiece[ind].current--;

						// temp holds the checkers of the previously matched piece, and the checker
						// to undo is the one of colour ret whose target is named with this piece's
						// 1-based number. On the first match temp is empty, so that piece
						// contributes no checker.
						if(temp != null){
							for(int j = 0;j <temp.Count; j++){
								if(temp[j].GetComponent<CheckerStatus>().color == ret && temp[j].GetComponent<CheckerStatus>().to != null ){
									if(temp[j].GetComponent<CheckerStatus>().to.name == (ind+1).ToString()){
										// Renamed to the pool key so SelvilinPoolManager.Despawn
										// can find its pool.
										temp[j].name = "Checker";
										if(Animate){
											chk.Add(temp[j].GetComponent<UISprite>());
											chksize.Add(temp[j].GetComponent<UISprite>().width);
										}else{
											temp[j].GetComponent<UISprite>().width = 0;
										}
										 
										// Breaking right after the removal takes one checker per
										// move and never revisits the shifted indices.
										temp.RemoveAt(j);
										break;
									}
								}
							}
							
							temp = GameStageController.Instance.CachedGamePiece[ind].checker;
						}
					}
				}
				// Cleanup
				GameStageController.Instance.solution.RemoveAll(x => x == "deleted");
				GameStageController.Instance.colorsolution.RemoveAll(x => x == "deleted");
				
				GameStageController.Instance.currentcolor = ret;
				
				if(Animate)
				{
                    // The POWERUP state and the disabled menu collider block play and menus until
                    // StartAnimate restores them.
                    GameObjectHelper.Instance.gameState = GameState.POWERUP;
					MenuCollider.enabled = false;
					StartCoroutine("StartAnimate");
					
				} else {
					// Full update
					GameStageController.Instance.ColorCheck();
				}
			}
		}
	}
	
	IEnumerator StartAnimate()
	{
		float Factor = 0.1f;
		// piece is expected to hold one more entry than chk, because chk[i] linked piece[i] to
		// piece[i+1]. The last piece is rewound first, and each shrunk checker then rewinds the
		// piece before it.
		piece[chk.Count].order--;
		piece[chk.Count].isFinished = false;
		for(int i = chk.Count-1;i>=0;i--)
		{
			float t = 0.0f;
			while (t < 1) {
				// Animate in this block
				float newA = Mathf.Lerp (chksize[i], 0, t);
				chk[i].width = Mathf.CeilToInt(newA);

				yield return null;
				// Each checker shrinks over speed+Factor seconds, with Factor dropping by 0.025
				// per checker to a floor of 0. With speed 2, the durations are 2.1, 2.075, 2.05,
				// 2.025 and then 2 seconds.
				t += Time.deltaTime / (speed+Factor);
			}
			Factor = Mathf.Max(0,Factor - 0.025f);
			// The last drawn width came from a t below 1 and may still be non-zero, so it is set
			// to 0 explicitly before the sprite is reset and pooled.
			chk[i].width = 0;
			chk[i].GetComponent<CheckerStatus>().Reset();
			SelvilinPoolManager.Despawn(chk[i].gameObject);

			piece[i].order--;
			piece[i].isFinished = false;
			GameStageController.Instance.currentStageMoves--;
			GameObjectHelper.Instance.UpdateMovesText();
		}

		
		GameObjectHelper.Instance.gameState = GameState.IN_GAME;
        // Restores the collider to this component's own enabled state.
        MenuCollider.enabled = enabled;
		GameObjectHelper.Instance.CurrentChecker = null;
		GameObjectHelper.Instance.CurrentPiece = null;

		GameStageController.Instance.ColorCheck();
	}
	
	protected override void OnDragDropMove(Vector3 delta)
	{
		// Places the item at the world point under the last touch instead of applying the drag
		// delta.
		mTrans.position = GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition);
	}
}
