/*
 * Implements a draggable color-solution power-up. When it is dropped onto a game piece it spends
 * one stored item and picks a color. It then rebuilds the stage's solution path for that color as
 * a chain of hint checkers linking the pieces in challenge order. Drag start is gated by game
 * state, and every release snaps the item back to the position captured in Start. The path is
 * drawn at once or, when Animate is set, passed to StartAnimate through the chk, chksize and piece
 * lists, and then the stage's win/lose check runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ItemColorSolution : UIDragDropItem {
	private Vector3 pos;
	public float speed;
	/// <summary>
	/// Sprites of the checkers that link consecutive pieces. chk[i] and chksize[i] (its final
	/// width) belong to the link ending at piece[i+1], so piece holds one entry more than chk.
	/// </summary>
	private List<UISprite> chk;
	private List<int> chksize;
	private List<GamePieceController> piece;
	public bool Animate;
	public BoxCollider MenuCollider;
	public bool OneTimePass;
	/// <summary>
	/// Base link length: straight links get 330 - 24 = 306 wide, diagonal ones (int)(330 × √2) - 24
	/// = 442.
	/// </summary>
	private int dist = 330;
	public UIPanel container;
	// Use this for initialization
	protected override void Start () {
		base.Start();
		// Home position that Reset and every release return the item to.
		pos = transform.localPosition;
	}
	public void Reset(){
		OneTimePass = false;
		transform.localPosition = pos;
	}
	protected override void OnDragDropStart(){
		// Without the base call the drag never begins; OneTimePass lets the tutorial use the item
		// outside IN_GAME.
		if(GameObjectHelper.Instance.gameState != GameState.IN_GAME && !OneTimePass){return;}
		// Widgets must be non-static for the panel to redraw the item while it moves; re restores
		// this one frame after release.
		container.widgetsAreStatic = false;
		base.OnDragDropStart();
	}
	IEnumerator re(){
		yield return null;
		container.widgetsAreStatic = true;
	}
	protected override void OnDragDropRelease(GameObject surface)
	{
		transform.localPosition = pos;
		StartCoroutine("re");
		base.OnDragDropRelease(surface);
		if(GameObjectHelper.Instance.isPause){
			return;
		}
		if(GameData.Instance.data.colorSolution < 1){
			GameObjectHelper.Instance.ShowSimpleNotif("Not enough Item");
			GameObjectHelper.Instance.UpdateItemText();
			GameObjectHelper.Instance.ShowStore(true);
			if(!GameObjectHelper.Instance.sound.mute){GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);}
			return;
		}
		if(surface != null){
			GamePieceController target = surface.GetComponent<GamePieceController>();
			if(target != null){
				// Pieces that are already hinted accept the item only if they are rainbow pieces.
				if((target.isHint && target.targetcolor == "rainbow") || !target.isHint){
					string usedSolution = string.Empty;
					if(target.targetcolor != "rainbow"){
						usedSolution = target.targetcolor;
						GameStageController.Instance.UsedColorHint.Add(usedSolution);
					}
					else{
						// A rainbow piece takes the first color of colorList not hinted yet; if
						// every color is used, usedSolution stays empty and the drop fails below.
						for(int i = 0; i < GameStageController.Instance.colorList.Count;i++){
							if(!GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.colorList[i])){
								GameStageController.Instance.UsedColorHint.Add(GameStageController.Instance.colorList[i]);
								usedSolution = GameStageController.Instance.colorList[i];
								break;
							}
						}
					}
					if(usedSolution == string.Empty){
						if(!GameObjectHelper.Instance.sound.mute){GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);}
						return;
					}
					if(!GameObjectHelper.Instance.sound.mute){GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemSolutionSound);}
					GameStageController.Instance.currentcolor = usedSolution;
					GameData.Instance.data.colorSolution--;
					GameData.Instance.Save();
					// Logs a 1-based, two-digit set and stage, e.g. stageNumber 7 with
					// StagePerSets 5 gives Item:Used:Solution:02:03.
					GA.API.Design.NewEvent( "Item:Used:Solution:" + (Mathf.FloorToInt(GameStageController.Instance.stageNumber/GameStageController.Instance.StagePerSets)+1).ToString("D2") + ":" + ((GameStageController.Instance.stageNumber%GameStageController.Instance.StagePerSets)+1).ToString("D2"), 1.0f);
					GameObjectHelper.Instance.UpdateItemText();
					if(OneTimePass){
						OneTimePass = false;
						GameObjectHelper.Instance.StartCoroutine("tutorialloop2");
					}
					// solution and colorsolution are index-aligned. Entries are kept only for
					// colors hinted earlier other than usedSolution, marked first and removed
					// afterwards so indices stay valid during the loop. The chosen color's entries
					// are re-added in challenge order below.
					for(int i = 0;i < GameStageController.Instance.colorsolution.Count; i++){
						if(!GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.colorsolution[i]) || GameStageController.Instance.colorsolution[i] == usedSolution){
							GameStageController.Instance.solution[i] = "deleted";
							GameStageController.Instance.colorsolution[i] = "deleted";
						}
					}
					GameStageController.Instance.solution.RemoveAll(x => x == "deleted");
					GameStageController.Instance.colorsolution.RemoveAll(x => x == "deleted");
					// Non-hint checkers are reset and returned to the pool; walking from the last
					// child keeps unvisited indices stable if a despawned child leaves the panel.
					for(int i = GameObjectHelper.Instance.CheckerPanel.childCount - 1; i >= 0; i--){
						GameObject g = GameObjectHelper.Instance.CheckerPanel.GetChild(i).gameObject;
						if(!g.GetComponent<CheckerStatus>().isHint){
							g.GetComponent<CheckerStatus>().Reset();
							if(g.activeSelf){
								g.name = "Checker";
								SelvilinPoolManager.Despawn(g);
							}
						}
					}
					// sol holds 1-based piece numbers and col the matching colors, both
					// '#'-separated and read by the same index.
					string[] sol = GameStageController.Instance.stageChallenge.Split(new string[]{"#"},System.StringSplitOptions.None);
					string[] col = GameStageController.Instance.stageColor.Split(new string[]{"#"},System.StringSplitOptions.None);
					CheckerStatus last = null;
					GameObject newChecker = null;
					//Refresh game piece order
					for(int i = 0; i < GameStageController.Instance.piecearray.Count; i++){
						// Non-hint pieces start over at order 10 - num. Hint pieces keep only
						// colors still in UsedColorHint and count their remaining hint checkers,
						// e.g. num 3 with two hint checkers gives order 9 and current 2.
						if(!GameStageController.Instance.piecearray[i].isHint){
							GameStageController.Instance.piecearray[i].order = 10 - GameStageController.Instance.piecearray[i].num;
							GameStageController.Instance.piecearray[i].current = 0;
							GameStageController.Instance.piecearray[i].currentcolor.Clear();
							GameStageController.Instance.piecearray[i].checker.Clear();
						}
						else{
							GameStageController.Instance.piecearray[i].currentcolor.RemoveAll(x => !GameStageController.Instance.UsedColorHint.Contains(x));
							GameStageController.Instance.piecearray[i].checker.RemoveAll(x => x.name=="[Cache]Checker");
							int currentOrder = GameStageController.Instance.piecearray[i].checker.Count(x => x.GetComponent<CheckerStatus>().isHint);
							GameStageController.Instance.piecearray[i].order = 10 - GameStageController.Instance.piecearray[i].num + currentOrder;
							GameStageController.Instance.piecearray[i].current = currentOrder;
						}
					}
					chk = new List<UISprite>();
					chksize = new List<int>();
					piece = new List<GamePieceController>();
					for(int i = 0; i < sol.Length;i++){
						int num = System.Convert.ToInt32(sol[i])-1;
						// Only entries of the chosen color are replayed, each new checker chained
						// from the previous one.
						if(col[i] == usedSolution){
							// With Animate the glow is deferred to StartAnimate; otherwise the
							// piece is finished at once.
							if(Animate){
								piece.Add(GameStageController.Instance.CachedGamePiece[num]);
							}
							else{
								GameStageController.Instance.CachedGamePiece[num].order++;
								GameStageController.Instance.CachedGamePiece[num].AddGlow();
								GameStageController.Instance.CachedGamePiece[num].isFinished = true;
							}
							GameStageController.Instance.solution.Add(sol[i]);
							GameStageController.Instance.colorsolution.Add(usedSolution);
							
							GameStageController.Instance.CachedGamePiece[num].current++;
							GameStageController.Instance.CachedGamePiece[num].isHint = true;
							if(GameStageController.Instance.CachedGamePiece[num].Outline != null){
								GameStageController.Instance.CachedGamePiece[num].Outline.GetComponent<OutlineController>().loop = false;
								GameStageController.Instance.CachedGamePiece[num].Outline = null;
							}
							GameStageController.Instance.CachedGamePiece[num].currentcolor.Add(usedSolution);
							newChecker = SelvilinPoolManager.Spawn(GameStageController.Instance.Checker,Vector3.zero,Quaternion.identity);
							newChecker.transform.parent = GameObjectHelper.Instance.CheckerPanel;
							newChecker.transform.localScale = Vector3.one;
							newChecker.transform.position = GameStageController.Instance.CachedGamePiece[num].transform.position;
							newChecker.name = "checker" + GameStageController.Instance.CachedGamePiece[num].transform.name;
							newChecker.GetComponent<CheckerStatus>().color = usedSolution;
							newChecker.GetComponent<CheckerStatus>().from = GameStageController.Instance.CachedGamePiece[num].transform;
							GameStageController.Instance.CachedGamePiece[num].checker.Add(newChecker.transform);
							if(last != null){
								last.to = GameStageController.Instance.CachedGamePiece[num].transform;
								// The offset is scaled by 100 and truncated to whole units before
								// Atan2, turning the previous checker toward this piece.
								int x = (int)((GameStageController.Instance.CachedGamePiece[num].transform.position.x - last.transform.position.x) *100);
								int y = (int)((GameStageController.Instance.CachedGamePiece[num].transform.position.y - last.transform.position.y) *100);
								float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
								last.transform.rotation = Quaternion.Euler (0f, 0f, angle);
								
								// A rounded angle whose z/45 truncates to an even number (0, 90,
								// 180, 270) counts as straight, an odd one as diagonal. The
								// collider is width - 200 wide and centred at width/2, e.g. 106
								// and 153 for a straight link.
								int width = (int)(dist * (((int)(Mathf.Round(last.transform.rotation.eulerAngles.z)/45) % 2) == 0 ? 1 : Mathf.Sqrt(2))) - 24;
								if(Animate){
									chk.Add(last.GetComponent<UISprite>());
									chksize.Add(width);
								}
								else{
									last.GetComponent<UISprite>().width = (int)(dist * (((int)(Mathf.Round(last.transform.rotation.eulerAngles.z)/45) % 2) == 0 ? 1 : Mathf.Sqrt(2))) - 24;
								}
								last.GetComponent<BoxCollider>().size = new Vector3(width-200,last.GetComponent<UISprite>().height,10);
								last.GetComponent<BoxCollider>().center = new Vector3(width/2,0,0);
								last.GetComponent<BoxCollider>().enabled = true;
								last.isHint = true;
							}
							last = newChecker.GetComponent<CheckerStatus>();
						}
					}
					// The final checker never gets a successor, so it is flagged as a hint here
					// rather than in the loop.
					last.isHint = true;
					
					GameObjectHelper.Instance.CurrentChecker = newChecker.transform;
					GameStageController.Instance.currentcolor = usedSolution;
					// While animating, the state is POWERUP and the menu collider is off;
					// StartAnimate restores both.
					if(Animate){
						GameObjectHelper.Instance.gameState = GameState.POWERUP;
						MenuCollider.enabled = false;
						StartCoroutine("StartAnimate");
					}
					else{
						GameStageController.Instance.WinLoseCondition();
					}
				}
			}
		}
		
	}
	/// <summary>
	/// Grows each link sprite from zero toward its final width, one link at a time, lighting
	/// piece[0] first and piece[i+1] when link i completes. t advances by deltaTime/(speed +
	/// xFactor); growth stops past 80% and the width snaps to full. xFactor drops by 0.025 per link
	/// down to 0, so with speed 0.5 a full first run would take 0.6 s and the second 0.575 s.
	/// </summary>
	IEnumerator StartAnimate(){
		float xFactor = 0.1f;
		piece[0].order++;
		piece[0].AddGlow();
		piece[0].isFinished = true;
		for(int i = 0; i < chk.Count; i++){
			float t = 0.0f;
			while (t < 1)
			{
				float newA = Mathf.Lerp(0, chksize[i], t);
				chk[i].width = Mathf.CeilToInt(newA);
				if(chk[i].width / (float)chksize[i] > 0.8f){
					t = 1;
					
				}
				yield return null;
				t += Time.deltaTime / (speed + xFactor);
			}
			xFactor = Mathf.Max(0,xFactor - 0.025f);
			chk[i].width = chksize[i];
			piece[i+1].AddGlow();
			piece[i+1].isFinished = true;
			piece[i+1].order++;
		}
		GameObjectHelper.Instance.gameState = GameState.IN_GAME;
		// Re-enabled from this component's own enabled flag; the win/lose check then waits one
		// more frame.
		MenuCollider.enabled = enabled;
		yield return null;
		GameStageController.Instance.WinLoseCondition();
	}
	
	protected override void OnDragDropMove (Vector3 delta){
		// Follows the last touch point in world space instead of applying the drag delta.
		mTrans.position = GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition);
	}
}
