/*
 * Loads one puzzle stage from the stage list, lays its numbered cells out as pieces on a grid
 * joined by line sprites, and sets the time and move limits for it. LoadStage resets the per-stage
 * state and must call Create before the limit methods, because they read piecearray and pioneer,
 * which Create fills. After each move, WinLoseCondition runs ColorCheck to mark finished pieces
 * and draw outlines. When every piece is complete, it starts the Win coroutine. Win scores the
 * clear, pays balance, saves progress, advances stageNumber and switches to the scoreboard. Other
 * code reaches the shared state through the static Instance.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class GameStageController : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and cleared on application quit; ColorCheck, Create and Win read the
	/// shared lists through it.
	/// </summary>
	private static GameStageController instance;
	/// <summary>
	/// Grid spacing in local units between neighbouring cells; straight connector sprites are
	/// stretched to this width and diagonal ones to dist times the square root of two.
	/// </summary>
	public int dist = 330;
	/// <summary>
	/// Win divides stageNumber by this to get the set index and the position within the set, so it
	/// must be non-zero.
	/// </summary>
	public int StagePerSets;
	public Vector2 stageSize = new Vector2(3,3);
	public GameObject DummyLine;
	public GameObject Checker;

	/// <summary>
	/// Index into stageList.stageDefinition; Win increments it after a clear so the next LoadStage
	/// picks the following stage.
	/// </summary>
	public int stageNumber;
	/// <summary>
	/// Entries separated by '#', each a cell number; a cell listed several times becomes one piece
	/// whose num is the number of times it is listed.
	/// </summary>
	public string stageChallenge;
	/// <summary>
	/// Colors separated by '#', matched by position to the entries of stageChallenge.
	/// </summary>
	public string stageColor;
	private string[] stage;
	private string[] color;

	public int stageMoves;
	public float stageTime;
	public int currentStageMoves;
	public float currentStageTimes;
	/// <summary>
	/// Centres the grid on its parent: for a 3-wide board and dist 330, x = (3-1)*330/-2 = -330, so
	/// the columns sit at -330, 0 and 330.
	/// </summary>
	private Vector2 offset;

	public List<string> colorList;
	public int colorindex;
	public List<string> solution;
	public List<string> colorsolution;

	public StageListController stageList;
	public StageListController stageList2;
	public Transform Container;
	public Transform buttontemplate;
	public int idx;

	public List<GamePieceController> piecearray;

	public UILabel WinLose;

	public string currentcolor;

	/// <summary>
	/// Holds one entry per grid cell in creation order, with null for cells that have no piece.
	/// </summary>
	public List<GamePieceController> CachedGamePiece;

	/// <summary>
	/// Holds the cell names of the first and last entries of each non-rainbow color, so there are
	/// two entries per color even when both are the same cell.
	/// </summary>
	public List<string> pioneer;
	public List<string> UsedColorHint;
	public decimal GainedBalance;

	public static GameStageController Instance{
		get{ return instance;}
	}

	public void OnApplicationQuit()
	{
		instance = null;
	}
	/// <summary>
	/// A second instance only logs an error and leaves the static reference pointing at the first
	/// one.
	/// </summary>
	void Awake()
	{
		if(instance != null)
		{
			Debug.LogError("Multiple instances");
			return;
		}
		
		instance = this;
	}
	void Start () {
		SelvilinPoolManager.Add(DummyLine, 45);
		SelvilinPoolManager.Add(Checker, 45);

		audio.loop = true;
		audio.clip = GameObjectHelper.Instance.OST;
		audio.Play ();
	}

	/// <summary>
	/// Time runs only while the state is IN_GAME, using GameObjectHelper's deltaTime; LoadStage
	/// resets it to zero.
	/// </summary>
	void Update () {
		if (GameObjectHelper.Instance.gameState == GameState.IN_GAME)
		{
			currentStageTimes+=GameObjectHelper.Instance.deltaTime;
		}
	}

	/// <summary>
	/// Stages below 10 get a flat 10. Otherwise the limit adds 3, 4 or 5 per piece with num 2, 3 or
	/// 4, plus n(n-1)/2 for each group, plus half the cells rounded up, plus half the pioneer
	/// count, then scales by 0.75 and floors. Example: a 3x3 board with two num-2 pieces, one num-3
	/// piece and 4 pioneers gives pcBonus 6+4+1 = 11, cBonus 5, pBonus 2, and floor(18*0.75) = 13.
	/// </summary>
	float getTimeLimit ( ) {
		if(stageNumber < 10) {
			return 10;
		} else {
			int twos = piecearray.Where(x => x.num == 2).Count();
			int threes = piecearray.Where(x => x.num == 3).Count();
			int fours = piecearray.Where(x => x.num == 4).Count();
			int pcBonus = (
				twos * (3) + threes * (4) + fours * (5) +
				((twos-1) * twos/2) +
				((threes-1) * threes/2) +
				((fours-1) * fours/2)
				);
			int cBonus = Mathf.CeilToInt((stageSize.x * stageSize.y) / 2f);
			int pBonus = pioneer.Count / 2;
			return Mathf.FloorToInt((pcBonus + cBonus + pBonus) * 0.75f);
		}
	}

	/// <summary>
	/// Counts green, orange and every other color (rainbow included) into three buckets and takes
	/// the largest. The limit is the number of entries minus half the pioneers plus that maximum,
	/// or plus half of it when only one color pair exists. Example: 6 entries with 4 green and 2
	/// orange give 4 pioneers, so the limit is 6 - 2 + 4 = 8.
	/// </summary>
	int getMovesLimit ( ) {
		int pBonus = pioneer.Count / 2;
		int[] cMin = new int[]{0,0,0};

		string[] colors = stageColor.Split(new string[]{"#"}, StringSplitOptions.None);
		for (int i = 0;i < colors.Length;i ++) {
			if (colors[i] == "green") cMin[0]++;
			else if (colors[i] == "orange") cMin[1]++;
			else cMin[2]++;
		}

		int Max = cMin.Max();

		if(pBonus == 1) return Mathf.FloorToInt(stageChallenge.Split(new string[]{"#"}, StringSplitOptions.None).Count() - pioneer.Count/2 + Max * 0.5f);
		else return Mathf.FloorToInt(stageChallenge.Split(new string[]{"#"}, StringSplitOptions.None).Count() - pioneer.Count/2 + Max);
	}
	/// <summary>
	/// Loops until stopped by name in Win; each frame it shows the whole seconds left, rounded up
	/// and not below zero, and the remaining fraction of stageTime.
	/// </summary>
	public IEnumerator StartTimer()
	{
		while(true)
		{
			GameObjectHelper.Instance.TimeText.text = Mathf.Max(0, Mathf.CeilToInt(stageTime - currentStageTimes)).ToString();
			GameObjectHelper.Instance.TimeSprite.fillAmount = Mathf.Max(0, stageTime - currentStageTimes) / stageTime;
			yield return null;
		}
	}
	/// <summary>
	/// Per-stage flags, reward and lists are reset before Create, because Create appends to the
	/// lists and the limit calls that follow read what it built.
	/// </summary>
	public void LoadStage()
	{
		UsedColorHint = new List<string>();
		GameObjectHelper.Instance.isPause = false;
		GameObjectHelper.Instance.isRetrying = false;
		GameObjectHelper.Instance.isQuitting = false;

		GainedBalance = 0;

		// The wrap page alternates between 0 and 1 every 20 stages, and the widget index is
		// stageNumber mod 40; for example, stage 45 resolves to "UIWrap/0/Widget/5".
		GameObjectHelper.Instance.CurrentStage = GameObjectHelper.Instance.CurrentStageListContainer.transform.FindChild("UIWrap/" + Mathf.FloorToInt(stageNumber/20) % 2 + "/Widget/" + stageNumber%40).GetComponent<GoToStage>();

		piecearray = new List<GamePieceController>();
		CachedGamePiece = new List<GamePieceController>();
		solution = new List<string>();
		colorsolution = new List<string>();
		pioneer = new List<string>();


		idx = stageNumber;
		stageSize = stageList.stageDefinition[idx].stageSize;
		stageChallenge  = stageList.stageDefinition[idx].challenge;
		stageColor  = stageList.stageDefinition[idx].color;
		currentStageMoves = 0;
		currentStageTimes = 0;
		Create ();
		stageTime = getTimeLimit ( );
		stageMoves = getMovesLimit ( );
	}
	
	/// <summary>
	/// Cells are numbered from 1 starting at the top-left: rows run from the highest y index down
	/// and columns left to right. Each numbered cell present in the challenge gets a pooled piece,
	/// and lines are drawn to neighbours that are also present. A line is drawn only from the
	/// lower-numbered cell, so each pair gets one line.
	/// </summary>
	public void Create()
	{
		int count = 1;

		offset.x = (stageSize.x-1f) * dist/-2f;
		offset.y = (stageSize.y-1f) * dist/-2f;
		GameObject Line;
		GameObject Piece;
		stage = stageChallenge.Split(new string[]{"#"}, StringSplitOptions.None);
		color = stageColor.Split(new string[]{"#"}, StringSplitOptions.None);
		// Distinct keeps first-seen order, and rainbow is dropped, so rainbow entries never become
		// pioneers.
		string[] pioneerColors = color.Distinct().Where(x=>x!="rainbow").ToArray();
		foreach (string pioneerColor in pioneerColors)
		{
			// The first and last positions of this color in color index the matching stage
			// entries, which are the pioneer cell names.
			pioneer.Add(stage[Array.IndexOf(color, pioneerColor)]);
			pioneer.Add(stage[Array.LastIndexOf(color, pioneerColor)]);
		}
		Transform childparent = null;
		for (int i = (int)stageSize.y - 1; i >= 0; i--)
		{
			for (int j = 0; j < stageSize.x; j++)
			{
				// Matching is by string, so entries must be written exactly as count.ToString()
				// produces them for a cell to appear.
				if(stage.Contains(count.ToString()))
				{
					Piece = SelvilinPoolManager.Spawn(GameObjectHelper.Instance.PieceTemplate, Vector3.zero, Quaternion.identity);
					Piece.name = count.ToString();
					Piece.transform.localScale = Vector3.one;
					Piece.transform.localPosition = new Vector3(j * dist + offset.x, i * dist + offset.y, 0);
					
					GamePieceController x = Piece.transform.GetComponent<GamePieceController>();
					CachedGamePiece.Add(x);
					x.isPioneer = instance.pioneer.Contains(Piece.name);
					
					// Entries are parsed as floats; a cell listed once takes the color at its
					// entry, and a cell listed more than once becomes rainbow.
					if(stage.Count(y => float.Parse(y) == count)== 1)
					{
						int colorIndex = Array.IndexOf(stage, count.ToString());
						x.targetcolor = color[colorIndex];
					} else x.targetcolor = "rainbow";
					// order starts at 10 minus num; ColorCheck and WinLoseCondition treat order 10
					// as complete. Example: a cell listed 3 times gets num 3 and order 7.
					x.num = stage.Count(y => float.Parse(y) == count);
					x.order = 10 - stage.Count(y => float.Parse(y) == count);
					x.max = 10;
					x.checker = new List<Transform>();
					piecearray.Add(x);
					
					// A remainder of 1 means the leftmost column, which links right, down and
					// down-right. A remainder of 0 means the rightmost column, which links down
					// and down-left. Interior cells link in all four directions. On a one-column
					// board every cell falls into the remainder-0 branch.
					if (count % stageSize.x == 1)
					{
						if (stage.Contains((count+1).ToString()))
						{
							Line = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.identity);
							Line.name = count.ToString() + "-" + (count+1);
							childparent = Line.transform;
							childparent.localScale = Vector3.one;
							childparent.localPosition = new Vector3(j * dist + offset.x, i * dist + offset.y, 0f);
							// The line's first child sprite is stretched to span one grid step;
							// the line is named after the two cells it joins.
							childparent.GetChild(0).GetComponent<UISprite>().width = dist;
						}
						if (stage.Contains((count+stageSize.x).ToString())){
							Line = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -90)));
							Line.name = count.ToString() + "-" + (count+stageSize.x);
							childparent = Line.transform;
							childparent.localScale = Vector3.one;
							childparent.localPosition = new Vector3(j * dist + offset.x, i * dist + offset.y, 0f);
							childparent.GetChild(0).GetComponent<UISprite>().width = dist;
						}
						if (stage.Contains((count+stageSize.x+1).ToString()))
						{
							Line = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -45)));
							Line.name = count.ToString() + "-" + (count+stageSize.x+1);
							childparent = Line.transform;
							childparent.localScale = Vector3.one;
							childparent.localPosition = new Vector3(j * dist + offset.x, i * dist + offset.y, 0f);
							// The diagonal length is truncated to an int; with dist 330 it is 466.
							childparent.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
						}
						
					}
					else if (count % stageSize.x == 0)
					{
						if (stage.Contains((count+stageSize.x).ToString()))
						{
							Line = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -90)));
							Line.name = count.ToString() + "-" + (count+stageSize.x);
							childparent = Line.transform;
							childparent.localScale = Vector3.one;
							childparent.localPosition = new Vector3(j * dist + offset.x, i * dist + offset.y, 0f);
							childparent.GetChild(0).GetComponent<UISprite>().width = dist;
						}
						// On a one-column board, count+stageSize.x-1 equals the cell itself, so
						// this guard stops a line from a cell to itself.
						if (stage.Contains((count+stageSize.x-1).ToString()) && stageSize.x != 1)
						{
							Line = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -135)));
							Line.name = count.ToString() + "-" + (count+stageSize.x-1);
							childparent = Line.transform;
							childparent.localScale = Vector3.one;
							childparent.localPosition = new Vector3(j * dist + offset.x, i * dist + offset.y, 0f);
							childparent.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
						}
					}
					else
					{
						if (stage.Contains((count+1).ToString())){
							Line = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.identity);
							Line.name = count.ToString() + "-" + (count+1);
							childparent = Line.transform;
							childparent.localScale = Vector3.one;
							childparent.localPosition = new Vector3(j * dist + offset.x, i * dist + offset.y, 0f);
							childparent.GetChild(0).GetComponent<UISprite>().width = dist;
						}
						if (stage.Contains((count+stageSize.x).ToString())){
							Line = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -90)));
							Line.name = count.ToString() + "-" + (count+stageSize.x);
							childparent = Line.transform;
							childparent.localScale = Vector3.one;
							childparent.localPosition = new Vector3(j * dist + offset.x, i * dist + offset.y, 0f);
							childparent.GetChild(0).GetComponent<UISprite>().width = dist;
						}
						if (stage.Contains((count+stageSize.x-1).ToString())) {
							Line = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -135)));
							Line.name = count.ToString() + "-" + (count+stageSize.x-1);
							childparent = Line.transform;
							childparent.localScale = Vector3.one;
							childparent.localPosition = new Vector3(j * dist + offset.x, i * dist + offset.y, 0f);
							childparent.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
						}
						if (stage.Contains((count+stageSize.x+1).ToString()))
						{
							Line = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -45)));
							Line.name = count.ToString() + "-" + (count+stageSize.x+1);
							childparent = Line.transform;
							childparent.localScale = Vector3.one;
							childparent.localPosition = new Vector3(j * dist + offset.x, i * dist + offset.y, 0f);
							childparent.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
						}
					}
				}
				else {
					CachedGamePiece.Add(null);
				}
				
				count++;
			}
		}
		
		childparent = null;
		// On stage 0, the sprites of the pieces named 1, 2 and 3 are made fully transparent.
		if(Instance.stageNumber == 0){
			GameObject.Find ("PiecePanel/1").GetComponent<UISprite> ().alpha = 0;
			GameObject.Find ("PiecePanel/2").GetComponent<UISprite> ().alpha = 0;
			GameObject.Find ("PiecePanel/3").GetComponent<UISprite> ().alpha = 0;

		}
	}

	/// <summary>
	/// Takes the complete pieces matching the current color or rainbow. When exactly two of them
	/// are pioneers, complete pieces of that color are marked finished. Unfinished matching
	/// non-pioneer pieces then get a looping outline. Otherwise matching pieces are unmarked and
	/// their outlines stop looping.
	/// </summary>
	public void ColorCheck() {
		GamePieceController[] PioneerCheck = Instance.piecearray.Where (v => v.order == 10 && (v.targetcolor == Instance.currentcolor || v.targetcolor == "rainbow")).ToArray ();
		int Pioneers = 0;
		if (PioneerCheck.Count (vv => vv.isPioneer == true) == 2) {
			for (int j = 0; j < piecearray.Count; j++) {
				if (piecearray [j].order == 10 && piecearray [j].targetcolor == Instance.currentcolor) {
					piecearray [j].isFinished = true;
				} else if (piecearray [j].order < 10) {
					if (piecearray [j].targetcolor == Instance.currentcolor || piecearray [j].targetcolor == "rainbow") {
						if (piecearray [j].isPioneer == false) {
							// Rainbow pieces are skipped until the pioneer entry count equals the
							// number of complete pioneer pieces.
							if (Instance.pioneer.Count != Instance.piecearray.Where (v => v.order == 10 && v.isPioneer).Count () 
								&& piecearray [j].targetcolor == "rainbow") continue;
							Pioneers++;
							// An outline is spawned once per piece and then reused; its sprite,
							// owner and looping flag are refreshed on every pass.
							if (piecearray[j].Outline == null) {
								GameObject outline = SelvilinPoolManager.Spawn (GameObjectHelper.Instance.OutlineTemplate.gameObject, Vector3.zero, Quaternion.identity);
								outline.transform.parent = GameObjectHelper.Instance.PiecePanel;
								outline.transform.localScale = Vector3.one;
								outline.transform.position = piecearray [j].transform.position;
								
								piecearray [j].Outline = outline;

								piecearray [j].Outline.GetComponent<OutlineController> ().activate (true);
							}
							if (piecearray [j].targetcolor == "green") {
								piecearray [j].Outline.GetComponent<UISprite> ().spriteName = "Shape-1-outerline";
							} else if (piecearray [j].targetcolor == "orange") {
								piecearray [j].Outline.GetComponent<UISprite> ().spriteName = "Shape-2-outerline";
							} else if (piecearray [j].targetcolor == "red") {
								piecearray [j].Outline.GetComponent<UISprite> ().spriteName = "Shape-3-outerline";
							} else if (piecearray [j].targetcolor == "rainbow") {
								piecearray [j].Outline.GetComponent<UISprite> ().spriteName = "con-outerline";
							}
							
							piecearray [j].Outline.GetComponent<OutlineController> ().owner = piecearray [j];
							piecearray [j].Outline.GetComponent<OutlineController>().loop = true;
						}
					}
				}
			}
			// No piece was outlined in this pass, so the small flash is shown instead.
			if (Pioneers == 0) {
				GameObjectHelper.Instance.ShowSmallFlash();
			}
		} else {
			for (int j = 0; j < piecearray.Count; j++) {
				if (piecearray [j].targetcolor == Instance.currentcolor || piecearray [j].targetcolor == "rainbow") {
					piecearray [j].isFinished = false;
					if (piecearray[j].Outline != null) piecearray[j].Outline.GetComponent<OutlineController>().loop= false;
				}
			}
		}
	}

	void sound(){
		if(!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StageComplete);
	}

	
	/// <summary>
	/// ColorCheck runs first so finished flags and outlines reflect the latest move. When every
	/// piece has order 10, the sound plays after 0.3 seconds, the stage is marked finished, the
	/// game is paused and Win starts by name. Any exception is passed to the error display with a
	/// WINLOSE prefix instead of propagating.
	/// </summary>
	public void WinLoseCondition()
	{
		try
		{

		ColorCheck ();
		
		
		if (piecearray.Where (x => x.order == 10).Count () == piecearray.Count) {
			Invoke("sound", 0.3f);
			GameObjectHelper.Instance.CurrentStage.isFinished = true;
			GameObjectHelper.Instance.isPause = true;
			StartCoroutine("Win");
		}
		}

		catch (Exception e)
		{
			GameObjectHelper.Instance.error.ShowError("WINLOSE " + e.ToString());
		}
	}

	IEnumerator Win()
	{
		yield return null;

		// StopCoroutine by name only stops a coroutine that was started by name.
		StopCoroutine("StartTimer");
		// With 40 stages per set, stage 45 gives currentset 1 and CurrentSet (46/40)+1 = 2.
		int currentset = Mathf.FloorToInt(Instance.stageNumber / Instance.StagePerSets);
		GameData.Instance.data.CurrentSet = (Instance.stageNumber + 1) / Instance.StagePerSets + 1;
		GameObjectHelper.Instance.TimeText.text = Mathf.Max(0, Mathf.CeilToInt(stageTime - currentStageTimes)).ToString();
		
		GameObjectHelper.Instance.ScorePanel.UpdateText();
		
		// A ratio of 1 or less means the stage was cleared within its limit. times floors the
		// elapsed seconds first, so 13.9 seconds against a limit of 13 counts as within.
		float moves = Instance.currentStageMoves / (float)Instance.stageMoves;
		float times = Mathf.FloorToInt(Instance.currentStageTimes) / Instance.stageTime;
		
		// The set and the stage within the set are one-based and padded to two digits; for
		// example, stage 45 with 40 per set gives "Moves:02:06".
		GA.API.Design.NewEvent("Moves:" + (currentset + 1).ToString("D2") + ":" + (Instance.stageNumber % Instance.StagePerSets + 1).ToString("D2"), Instance.currentStageMoves / (float)Instance.stageMoves);
		GA.API.Design.NewEvent("Time:" + (currentset + 1).ToString("D2") + ":" + (Instance.stageNumber % Instance.StagePerSets + 1).ToString("D2"), Instance.currentStageTimes / Instance.stageTime);
		
		// Scores are 4 when both limits are exceeded, 6 when one is met and 7 when both are met,
		// shown as one, two and three stars.
		int point = 4;
		if (moves <= 1 && times <= 1)
		{
			point = 7;
		}
		else if (moves <= 1 || times <= 1)
		{
			point = 6;
		}
		
		
		// The best score already recorded for this stage; below 4 means this is its first clear.
		int bestScore = GameData.Instance.data.ClearedStage[Instance.stageNumber];
		
		// A first clear pays 100, 200 or 300 for one, two or three stars and stores the score. It
		// then counts how many stages in this set have a score of 4 or more.
		if (bestScore < 4)
		{
			if(point == 4)
			{
				GainedBalance = Convert.ToDecimal(Mathf.Pow(10f, 2f));
				GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName="icon-1star";
				GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled=true;
			} else if (point == 6)
			{
				GainedBalance = Convert.ToDecimal(2f * Mathf.Pow(10f, 2f));
				GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName="icon-2star";
				GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled=true;
			} else if (point == 7)
			{
				GainedBalance = Convert.ToDecimal(3f * Mathf.Pow(10f, 2f));
				GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName="icon-3star";
				GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled=true;
			}
			GameData.Instance.data.ClearedStage[Instance.stageNumber] = point;
			// Skip and Take select this set's slice of ClearedStage.
			int[] setScores = GameData.Instance.data.ClearedStage.Skip(currentset * Instance.StagePerSets).Take(Instance.StagePerSets).ToArray();
			var ct = setScores.Count(x => x >= 4);

			GameObjectHelper.Instance.CurrentStage.transform.FindChild("Tile").GetComponent<UISprite>().spriteName = "stage-tile-finish";
			GameObjectHelper.Instance.CurrentStage.transform.FindChild("Sprite").GetComponent<UISprite>().enabled = false;
			GameObjectHelper.Instance.CurrentStage.transform.FindChild("Tile/Label").GetComponent<UILabel>().color = Color.black;

			// When every stage in the set is cleared, the tenth set (currentset + 2 == 11) flags
			// completion of the game; any other set unlocks the next set's one-based number and
			// sets SpecialPass.
			if (ct == Instance.StagePerSets)
			{
				if (currentset + 2 == 11)
				{
					GameObjectHelper.Instance.isCompletingGame = true;
				}
				else { GameData.Instance.data.UnlockedSet.Add(currentset + 2); GameObjectHelper.Instance.SpecialPass = true; }
			}

			GameObjectHelper.Instance.CurrentNote.GetComponent<UILabel>().text = ct.ToString() + " / 40";
		}
		else
		{
			// A replay pays only for extra stars, 100 per star: 4 to 6 or 6 to 7 pays 100, and 4
			// to 7 pays 200. An equal or lower score pays nothing, since LoadStage zeroed
			// GainedBalance.
			if (point == 6)
			{
				if (bestScore == 4)
				{
					GainedBalance = Convert.ToDecimal(Mathf.Pow(10f, 2f));
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName = "icon-2star";
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled=true;
				}
			}
			else if (point == 7)
			{
				if (bestScore == 4)
				{
					GainedBalance = Convert.ToDecimal(2f * Mathf.Pow(10f, 2f));
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName = "icon-3star";
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled=true;
				}
				else if (bestScore == 6)
				{
					GainedBalance = Convert.ToDecimal(Mathf.Pow(10f, 2f));
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName = "icon-3star";
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled=true;
				}
			}

			// Keeps whichever of the stored and new scores is higher.
			GameData.Instance.data.ClearedStage[Instance.stageNumber] = GameData.Instance.data.ClearedStage[Instance.stageNumber] <= point ? point : GameData.Instance.data.ClearedStage[Instance.stageNumber];
			var ct = GameData.Instance.data.ClearedStage.Skip(currentset * Instance.StagePerSets).Take(Instance.StagePerSets).Count(x => x >= 4);
			
			GameObjectHelper.Instance.CurrentStage.transform.FindChild("Tile").GetComponent<UISprite>().spriteName = "stage-tile-finish";
			GameObjectHelper.Instance.CurrentStage.transform.FindChild("Sprite").GetComponent<UISprite>().enabled = false;
			GameObjectHelper.Instance.CurrentStage.transform.FindChild("Tile/Label").GetComponent<UILabel>().color = Color.black;
			
			GameObjectHelper.Instance.CurrentNote.GetComponent<UILabel>().text = ct.ToString() + " / 40";
		}
		
		GameObjectHelper.Instance.ScorePanel.GainedBalance.text = "[ffb628]" + Instance.GainedBalance.ToString("#,##0") + " )";
		GameObjectHelper.Instance.ScorePanel.gainedBalanceTween = (float)Instance.GainedBalance;
		// The reward is doubled when pointDoubler is 1, and the save happens before any scoreboard
		// UI runs.
		GameData.Instance.data.Balance += GameData.Instance.data.pointDoubler == 1 ? (GainedBalance * 2) : GainedBalance;
		GameData.Instance.Save();

		// The sale check below sees this incremented stage number.
		Instance.stageNumber++;
		GameObjectHelper.Instance.ShowMenuButton(false);
		
		AdsController.Instance.GlobalAdUnitCounter++;
		AdsController.Instance.GlobalMinStageCounter++;

		GameObjectHelper.Instance.StopCoroutine("tutorialloop");
		GameObjectHelper.Instance.StopCoroutine("tutorialloop2");
		GameObjectHelper.Instance.TutorialPanel.SetActive(false);
		
		// All three panels shrink to zero after 0.8 seconds, and each tween starts from
		// PiecePanel's current scale.
		TweenScale tween = GameObjectHelper.Instance.PiecePanel.GetComponent<TweenScale>();
		tween.from = GameObjectHelper.Instance.PiecePanel.localScale;
		tween.to = Vector3.zero;
		tween.delay = 0.8f;
		tween.enabled = true;
		tween.ResetToBeginning();
		
		TweenScale tween2 = GameObjectHelper.Instance.DummyLinePanel.GetComponent<TweenScale>();
		tween2.from = GameObjectHelper.Instance.PiecePanel.localScale;
		tween2.to = Vector3.zero;
		tween2.delay = 0.8f;
		tween2.enabled = true;
		tween2.ResetToBeginning();
		
		TweenScale tween3 = GameObjectHelper.Instance.CheckerPanel.GetComponent<TweenScale>();
		tween3.from = GameObjectHelper.Instance.PiecePanel.localScale;
		tween3.to = Vector3.zero;
		tween3.delay = 0.8f;
		tween3.enabled = true;
		tween3.ResetToBeginning();
		
		GameObjectHelper.Instance.TutorialPanelText.enabled = true;
		GameObjectHelper.Instance.TutorialPanelText.PlayReverse();

		GameObjectHelper.Instance.gameState = GameState.SCOREBOARD;
		GameObjectHelper.Instance.showStageLabel(false);

		// When AdCheck returns anything other than NONE, neither the sale nor RateUs runs.
		// Otherwise, the starter sale is shown once, from stage 60 on, with its flag and a two-day
		// deadline saved to PlayerPrefs.
		if( AdsController.Instance.AdCheck() != AdsType.NONE )
		{


		}
		else if (Instance.stageNumber >= 60 && GameData.Instance.isNewbieSale == 0)
		{
			GA.API.Design.NewEvent("Sale:Shown:StarterPack:"+GameObjectHelper.Instance.SaleSource, 1);
			GameData.Instance.isNewbieSale = 1;
			GameData.Instance.newbieSaleLimit = DateTime.Now.AddDays(2);
			PlayerPrefs.SetInt("isNewbieSale", GameData.Instance.isNewbieSale);
			PlayerPrefs.SetString("newbieSaleLimit", GameData.Instance.newbieSaleLimit.ToString());

			GameObjectHelper.Instance.StartCoroutine("NewbieSale");
			GameObjectHelper.Instance.ShowSalePop(true);
		}
		else
		{
			
			GameObjectHelper.Instance.RateUs();
		}
		
		
		// The score panel is made active if needed and then shown with the score computed above.
		yield return new WaitForSeconds(0.1f);
		if (!GameObjectHelper.Instance.ScorePanel.gameObject.activeSelf) GameObjectHelper.Instance.ScorePanel.gameObject.SetActive(true);
		GameObjectHelper.Instance.RandomizeOffer();
		GameObjectHelper.Instance.ShowScore(point, true);
	}
	
}
