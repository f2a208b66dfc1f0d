using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The scene's central controller: game state, sounds, panels and popups, the set selection, the
/// board and the way out of a stage.
/// </summary>
public class GameObjectHelper : MonoBehaviour
{
	private static GameObjectHelper instance;

	// Base resolution the framing and the banner work in; the banner's height in those units.
	public static float BASE_WIDTH = 1125;
	public static float BASE_HEIGHT = 2000;
	public static float AD_HEIGHT = 0;

	public GameState gameState = GameState.TITLE;
	public bool isFirstRun;
	public bool isPause;
	public bool isRetrying;
	public bool isQuitting;
	public bool isCompletingGame;
	public bool SpecialPass;
	public AdLocation SaleSource;

	public float deltaTime;
	public float deltaRealTime;
	private float lastRealTime;

	//SOUND
	public AudioSource sound;
	public AudioSource music;
	public AudioClip Etc, LockedSound, BackSound, StoreSound, TitleSound, CreditSound, StageSound, PurchaseSound, ItemFailSound,
		TracebackSound, ItemSolutionSound, ScoreBoardSound, CoinSound, StarSound1, StarSound2, StarSound3, StageComplete, OST, NextPrevSet;
	public AudioClip[] StepSound;

	//SET SELECTION
	public List<Transform> ScrollViewItem;
	public UIScrollView scrollView;
	public UICenterOnChild ScrollViewCenterer;
	public GameObject Container;
	public GameObject sphere;
	public GameObject CreditPanel;
	public GameObject CreditButton;
	public List<UISlider> ProgressList;
	public GameObject CurrentPanel;
	public GameObject CurrentStageListContainer;
	public GameObject CurrentPanelLine;
	public GameObject CurrentNav;
	public GameObject CurrentNote;
	public GameObject CurrentBack;
	public GameObject StoreTop;
	public TweenAlpha BulletAlpha;

	//BOARD
	public GameObject PieceTemplate;
	public OutlineController OutlineTemplate;
	public OutlineController2 OutlineTemplate2;
	public OutlineController OutlineTemplate3;
	public GameObject OutlineObstacle;
	public GameObject Board;
	public Transform PiecePanel;
	public Transform DummyLinePanel;
	public Transform CheckerPanel;
	public Transform CacheCheckerPanel;
	public List<UIRect> PiecePanels;
	public UIPanel BlackPanel;
	public Transform CurrentPiece;
	public Transform CurrentChecker;
	public Camera cam;
	public float Mult = 1;
	public GameObject[] rayhit;
	public Material glowMaterial1, glowMaterial2, glowMaterial3, glowMaterial4;
	public GoToStage CurrentStage;
	public ErrorMessage error;

	//HUD
	public UILabel TimeText;
	public UISprite TimeSprite;
	public UILabel MovesText;
	public UILabel StageLabel;
	public GameObject MenuButton;
	public UILabel ColorSolutionText;
	public UILabel TrackbackText;
	public UILabel[] balText;
	public GameObject TutorialPanel;
	public TweenAlpha TutorialPanelText;
	public GameObject PlusOne;
	public TweenAlpha SmallFlash;

	//PANELS
	public GameObject OptionPanel;
	public GameObject OptionBox;
	public GameObject ConfirmBox;
	public GameObject Store;
	public GameObject Store2;
	public GameObject SalePop;
	public GameObject InsufficientPop;
	public GameObject NotifPop;
	public UILabel SimpleNotif;
	public GameObject Gradient;
	public ScoreBoardAnimation ScorePanel;
	public GameObject[] ScoreOffers;
	public TweenScale SaleIcon;
	public TweenScale SaleIcon2;
	public UILabel[] SaleTimeText;
	public List<GameObject> FreeVideoButtons;
	public GameObject RemoveAdsOffer;
	public GameObject DoublerOffer;
	public GADBannerController banner;

	public int DailyAdsLimit = 10;
	public string RateUrl;
	// The starter pack: points and items granted together.
	public int StarterPoints = 15000;
	public int StarterItems = 3;

	private Dictionary<GameObject, GameState> stateBefore = new Dictionary<GameObject, GameState>();

	public static GameObjectHelper Instance{
		get{ return instance;}
	}

	public void OnApplicationQuit()
	{
		instance = null;
	}

	void Awake()
	{
		if(instance != null)
		{
			Debug.LogError("Multiple instances");
			return;
		}

		instance = this;
		lastRealTime = Time.realtimeSinceStartup;
	}

	void Start () {
		SelvilinPoolManager.Add(PieceTemplate, 45);
		SelvilinPoolManager.Add(OutlineTemplate.gameObject, 10);
		SelvilinPoolManager.Add(OutlineTemplate2.gameObject, 10);
		SelvilinPoolManager.Add(OutlineTemplate3.gameObject, 2);

		// The set selection opens on the set of the next stage to play.
		ShowSet(Mathf.Clamp(GameData.Instance.data.CurrentSet - 1, 0, ScrollViewItem.Count - 1));
		SetVideoAvailability();
	}

	void Update () {
		deltaTime = Time.deltaTime;
		deltaRealTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;

		// Follows the set that the scroll view centres.
		if (ScrollViewCenterer.centeredObject != null && (CurrentPanel == null || CurrentPanel.transform.parent != ScrollViewCenterer.centeredObject.transform))
		{
			SetCurrent(ScrollViewCenterer.centeredObject.transform);
		}
	}

	/// <summary>
	/// Points the Current references at a set; the back button moves along, as it was.
	/// </summary>
	void SetCurrent(Transform set)
	{
		bool back = CurrentBack != null && CurrentBack.activeSelf, touchable = back && CurrentBack.collider.enabled;
		if (back) CurrentBack.SetActive(false);
		CurrentPanel = set.FindChild("Panel").gameObject;
		CurrentStageListContainer = set.FindChild("StageListContainer").gameObject;
		CurrentPanelLine = set.FindChild("Line").gameObject;
		CurrentNav = set.FindChild("Nav").gameObject;
		CurrentNote = set.FindChild("Panel/Note").gameObject;
		CurrentBack = set.FindChild("Back").gameObject;
		CurrentBack.SetActive(back);
		CurrentBack.collider.enabled = touchable;
	}

	void ShowSet(int set)
	{
		ScrollViewCenterer.CenterOn(ScrollViewItem[set]);
		SetCurrent(ScrollViewItem[set]);
	}

	//SOUND
	/// <summary>
	/// The step sound rises with the length of the path being drawn.
	/// </summary>
	public AudioClip GetSound()
	{
		int steps = GameStageController.Instance.colorsolution.Count(x => x == GameStageController.Instance.currentcolor);
		return StepSound[Mathf.Min(steps, StepSound.Length - 1)];
	}

	public void ToggleMusic()
	{
		music.mute = !music.mute;
		PlayerPrefs.SetInt("music", music.mute ? 0 : 1);
	}

	public void ToggleSound()
	{
		sound.mute = !sound.mute;
		PlayerPrefs.SetInt("sound", sound.mute ? 0 : 1);
	}

	//PANELS
	/// <summary>
	/// Shows or hides a popup that holds play: while it is up the state is the popup's, and closing
	/// it returns to the state before it.
	/// </summary>
	void ShowPopup(GameObject panel, bool toggle, GameState state)
	{
		if (toggle && !panel.activeSelf)
		{
			stateBefore[panel] = gameState;
			gameState = state;
		}
		else if (!toggle && panel.activeSelf && gameState == state)
		{
			gameState = stateBefore[panel];
		}
		panel.SetActive(toggle);
	}

	public void ShowBoard(bool toggle)
	{
		Board.SetActive(toggle);
		if (toggle) gameState = GameState.IN_GAME;
	}

	public void ShowMenuButton(bool toggle)
	{
		MenuButton.SetActive(toggle);
	}

	public void ShowOption(bool toggle)
	{
		OptionPanel.SetActive(toggle);
		if (toggle) gameState = GameState.OPTION;
	}

	public void ShowOptionBox(bool toggle)
	{
		OptionBox.SetActive(toggle);
	}

	public void ShowConfirmBox(bool toggle)
	{
		ShowPopup(ConfirmBox, toggle, GameState.CONFIRM_OPTION);
	}

	public void showStageLabel(bool toggle)
	{
		StageLabel.text = Roman.ToRoman(GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets + 1) + " - " + (GameStageController.Instance.stageNumber % GameStageController.Instance.StagePerSets + 1);
		StageLabel.gameObject.SetActive(toggle);
	}

	public void ShowStore(bool toggle)
	{
		ShowPopup(Store, toggle, GameState.STORE);
	}

	public void ShowStore2(bool toggle)
	{
		ShowPopup(Store2, toggle, GameState.STORECASH);
	}

	public void ShowStoreTop(bool toggle)
	{
		StoreTop.SetActive(toggle);
	}

	public void ShowBullet(bool toggle)
	{
		BulletAlpha.enabled = true;
		if (toggle) BulletAlpha.PlayForward();
		else BulletAlpha.PlayReverse();
	}

	public void ShowBackButton(bool toggle)
	{
		CurrentBack.SetActive(toggle);
		CurrentBack.collider.enabled = toggle;
	}

	public void ShowSalePop(bool toggle)
	{
		ShowPopup(SalePop, toggle, GameState.SALE);
	}

	public void ShowInsufficientPop(bool toggle)
	{
		ShowPopup(InsufficientPop, toggle, GameState.INSUFPOP);
	}

	public void ShowNotifPop(bool toggle)
	{
		ShowPopup(NotifPop, toggle, GameState.PopUp);
	}

	public void ShowSaleIcon(bool toggle)
	{
		PopIcon(SaleIcon, toggle);
	}

	public void ShowSaleIcon2(bool toggle)
	{
		PopIcon(SaleIcon2, toggle);
	}

	void PopIcon(TweenScale icon, bool toggle)
	{
		icon.gameObject.SetActive(toggle);
		icon.enabled = true;
		icon.PlayForward();
	}

	public void ShowGradient(bool toggle)
	{
		Gradient.SetActive(toggle);
	}

	/// <summary>
	/// A short notice that hides itself after two seconds.
	/// </summary>
	public void ShowSimpleNotif(string text)
	{
		SimpleNotif.text = text;
		SimpleNotif.gameObject.SetActive(true);
		CancelInvoke("HideSimpleNotif");
		Invoke("HideSimpleNotif", 2f);
	}

	void HideSimpleNotif()
	{
		SimpleNotif.gameObject.SetActive(false);
	}

	public void ShowSmallFlash()
	{
		SmallFlash.gameObject.SetActive(true);
		SmallFlash.enabled = true;
		SmallFlash.ResetToBeginning();
		SmallFlash.PlayForward();
		Invoke("HideSmallFlash", SmallFlash.duration);
	}

	void HideSmallFlash()
	{
		SmallFlash.gameObject.SetActive(false);
	}

	public void ShowScore(int point, bool toggle)
	{
		ScorePanel.gameObject.SetActive(true);
		ScorePanel.Animate(point, toggle);
	}

	//ITEMS AND STORE
	public void UpdateItemText()
	{
		ColorSolutionText.text = GameData.Instance.data.colorSolution.ToString();
		TrackbackText.text = GameData.Instance.data.trackback.ToString();
		for (int i = 0; i < balText.Length; i++)
			balText[i].text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
	}

	public void NoAdsOwned()
	{
		if (GameData.Instance.data.showAdvertisement == 0)
		{
			banner.RemoveAdBannerHeight();
			JaldaRix_AdManager.HideBanner();
			RemoveAdsOffer.SetActive(false);
		}
	}

	public void DoublerOwned()
	{
		if (GameData.Instance.data.pointDoubler == 1)
		{
			DoublerOffer.GetComponentsInChildren<UILabel>(true)[0].text = "Owned";
			DoublerOffer.collider.enabled = false;
		}
	}

	/// <summary>
	/// True while today's free videos are under the daily limit; the count starts again on a new day.
	/// </summary>
	public bool AdPolicy()
	{
		if (GameData.Instance.data.lastAdDate.Date != DateTime.Now.Date)
		{
			GameData.Instance.data.AdsLimit = 0;
			GameData.Instance.data.lastAdDate = DateTime.Now;
		}
		return GameData.Instance.data.AdsLimit < DailyAdsLimit;
	}

	public void SetVideoAvailability()
	{
		bool ready = Vungle.isAdvertAvailable() || AdsController.Instance.ADCIsVideoIncentiveReady;
		for (int i = 0; i < FreeVideoButtons.Count; i++)
			FreeVideoButtons[i].GetComponent<UIWidget>().alpha = ready ? 1f : 0.5f;
	}

	public void RateUs()
	{
		if (GameData.Instance.isRate == 0 && GameData.Instance.remindRate < DateTime.Now)
		{
			AndroidRateUsPopUp rate = AndroidRateUsPopUp.Create("Rate us", "Enjoying the puzzles? Please take a moment to rate the game.", RateUrl);
			rate.ActionComplete += OnRatePopUpClose;
		}
	}

	void OnRatePopUpClose(AndroidDialogResult result)
	{
		if (result == AndroidDialogResult.REMIND)
		{
			GameData.Instance.remindRate = DateTime.Now.AddDays(1);
			PlayerPrefs.SetString("remindRate", GameData.Instance.remindRate.ToString());
		}
		else
		{
			GameData.Instance.isRate = 1;
			PlayerPrefs.SetInt("isRate", 1);
		}
	}

	/// <summary>
	/// The score board shows one of its offers, picked at random.
	/// </summary>
	public void RandomizeOffer()
	{
		int offer = UnityEngine.Random.Range(0, ScoreOffers.Length);
		for (int i = 0; i < ScoreOffers.Length; i++)
			ScoreOffers[i].SetActive(i == offer);
	}

	IEnumerator NewbieSale()
	{
		while (GameData.Instance.newbieSaleLimit > DateTime.Now)
		{
			TimeSpan left = GameData.Instance.newbieSaleLimit - DateTime.Now;
			for (int i = 0; i < SaleTimeText.Length; i++)
				SaleTimeText[i].text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
			yield return new WaitForSeconds(1f);
		}
		EndNewbieSale();
	}

	/// <summary>
	/// Ends the starter-pack sale for good, when its time is up or once it is bought.
	/// </summary>
	public void EndNewbieSale()
	{
		StopCoroutine("NewbieSale");
		GameData.Instance.isNewbieSale = 2;
		PlayerPrefs.SetInt("isNewbieSale", GameData.Instance.isNewbieSale);
		SaleIcon.gameObject.SetActive(false);
		SaleIcon2.gameObject.SetActive(false);
	}

	IEnumerator tutorialloop()
	{
		return TutorialLoop("Drag [ffb628]Traceback[-] onto a piece to take back the moves of its colour");
	}

	IEnumerator tutorialloop2()
	{
		return TutorialLoop("Drag [ffb628]Solution[-] onto a piece to reveal the path of its colour");
	}

	IEnumerator TutorialLoop(string hint)
	{
		TutorialPanel.SetActive(true);
		TutorialPanelText.GetComponent<UILabel>().text = hint;
		while (true)
		{
			TutorialPanelText.enabled = true;
			TutorialPanelText.PlayForward();
			TutorialPanelText.ResetToBeginning();
			yield return new WaitForSeconds(3f);
		}
	}

	//STAGE
	/// <summary>
	/// Brings the three board panels into view, scaled so that adjust panel units fill the base
	/// width, and starts the stage once they are in place.
	/// </summary>
	public void TweenPiecePanel(float adjust)
	{
		Mult = BASE_WIDTH / adjust;
		foreach (Transform panel in new Transform[] { PiecePanel, DummyLinePanel, CheckerPanel })
		{
			TweenPosition pos = panel.GetComponent<TweenPosition>();
			pos.from = panel.localPosition;
			pos.to = Vector3.zero;
			pos.delay = 0;
			pos.duration = 0.5f;
			pos.enabled = true;
			pos.PlayForward();
			pos.ResetToBeginning();

			TweenScale scale = panel.GetComponent<TweenScale>();
			scale.from = panel.localScale;
			scale.to = new Vector3(Mult, Mult, 1f);
			scale.delay = 0;
			scale.duration = 0.5f;
			scale.enabled = true;
			scale.PlayForward();
			scale.ResetToBeginning();
		}
		Invoke("BeginStage", 0.5f);
	}

	void BeginStage()
	{
		gameState = GameState.IN_GAME;
		TimeText.text = Mathf.CeilToInt(GameStageController.Instance.stageTime).ToString();
		TimeSprite.fillAmount = 1;
		UpdateMovesText();
		GameStageController.Instance.StartCoroutine("StartTimer");
		showStageLabel(true);
		ShowMenuButton(true);
	}

	public void UpdateMovesText()
	{
		MovesText.text = GameStageController.Instance.currentStageMoves + " / " + GameStageController.Instance.stageMoves;
	}

	/// <summary>
	/// The way out of a stage: closes the strips and hides the score board, then returns the board to
	/// the pools and builds the next stage, the same again, or goes back to the list.
	/// </summary>
	public void NextStageAnimation()
	{
		// A retry may show an ad before the stage is built again.
		if (isRetrying) AdsController.Instance.AdCheck();
		GameStageController.Instance.StopCoroutine("StartTimer");
		StopCoroutine("tutorialloop");
		StopCoroutine("tutorialloop2");
		if (ScorePanel.gameObject.activeSelf) ShowScore(0, false);
		PlayStrips(true);
		Invoke("ClearStage", 1.5f);
	}

	void PlayStrips(bool close)
	{
		GoToStage s = CurrentStage;
		UITweener[][] strips = {
			new UITweener[] { s.White1Rot, s.White1Pos, s.White2Rot, s.White2Pos },
			new UITweener[] { s.Grey1Rot, s.Grey1Pos, s.Grey2Rot, s.Grey2Pos },
			new UITweener[] { s.Black1Rot, s.Black1Pos, s.Black2Rot, s.Black2Pos } };
		// Closing runs white, grey, black; opening the other way round, as GoToStage does.
		float[] delay = close ? new float[] { 0.65f, 0.8f, 0.95f } : new float[] { 0.45f, 0.3f, 0.15f };
		for (int i = 0; i < strips.Length; i++)
		{
			foreach (UITweener strip in strips[i])
			{
				strip.enabled = true;
				strip.delay = delay[i];
				strip.duration = 0.5f;
				if (close) strip.PlayForward();
				else strip.PlayReverse();
			}
		}
	}

	void ClearStage()
	{
		foreach (GamePieceController piece in GameStageController.Instance.piecearray)
		{
			piece.Reset();
			// Stage 1 hides its first pieces; a pooled piece comes out visible again.
			piece.GetComponent<UISprite>().alpha = 1;
			piece.name = "GamePieceTemplate";
			SelvilinPoolManager.Despawn(piece.gameObject);
		}
		foreach (Transform t in PiecePanel)
		{
			if (!t.gameObject.activeSelf) continue;
			// An outline goes back to its pool the way its pulse's end sends it.
			OutlineController outline = t.GetComponent<OutlineController>();
			if (outline != null)
			{
				outline.loop = false;
				outline.check();
			}
			else if (t.GetComponent<OutlineController2>() != null)
			{
				t.GetComponent<OutlineController2>().despawn();
			}
		}
		foreach (Transform t in CheckerPanel)
		{
			if (!t.gameObject.activeSelf) continue;
			t.GetComponent<CheckerStatus>().Reset();
			t.name = "Checker";
			SelvilinPoolManager.Despawn(t.gameObject);
		}
		foreach (Transform t in DummyLinePanel)
		{
			if (!t.gameObject.activeSelf) continue;
			t.name = "DummyLine";
			SelvilinPoolManager.Despawn(t.gameObject);
		}
		OutlineObstacle = null;
		CurrentPiece = null;
		CurrentChecker = null;
		ScorePanel.gameObject.SetActive(false);
		Board.SetActive(true);
		PlayStrips(false);

		// A replay or retry builds the stage again whatever else the win brought.
		int set = GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets;
		if (isCompletingGame && !isRetrying)
		{
			// The game's end: back to the main menu, then the credits.
			isCompletingGame = false;
			BackToList();
			CurrentBack.SendMessage("OnClick");
			Invoke("ShowEnding", 1.1f);
		}
		else if (isQuitting || (SpecialPass && !isRetrying) || set >= ScrollViewItem.Count || !GameData.Instance.data.UnlockedSet.Contains(set + 1))
		{
			if (SpecialPass)
			{
				// The set just unlocked opens and is shown.
				SpecialPass = false;
				int unlocked = GameData.Instance.data.UnlockedSet[GameData.Instance.data.UnlockedSet.Count - 1] - 1;
				ScrollViewItem[unlocked].FindChild("Lock").gameObject.SetActive(false);
				ScrollViewItem[unlocked].FindChild("Panel/Note").gameObject.SetActive(true);
				ShowSet(unlocked);
			}
			BackToList();
		}
		else
		{
			if (CurrentPanel.transform.parent != ScrollViewItem[set]) ShowSet(set);
			GameStageController.Instance.LoadStage();
			PiecePanel.localPosition = DummyLinePanel.localPosition = CheckerPanel.localPosition = new Vector3(750f, 1050f, 0);
			CurrentStage.Invoke("tweenCam", 0.55f);
		}
	}

	void BackToList()
	{
		// Every set the stages were started from shows its list again, its tiles fading back in.
		for (int i = 0; i < ScrollViewItem.Count; i++)
		{
			ScrollViewItem[i].gameObject.SetActive(true);
			foreach (string part in new string[] { "Panel", "StageListContainer", "Line", "Nav" })
				ScrollViewItem[i].FindChild(part).gameObject.SetActive(true);
			ScrollViewItem[i].FindChild("Panel/Note").gameObject.SetActive(GameData.Instance.data.UnlockedSet.Contains(i + 1));
			foreach (GoToStage tile in ScrollViewItem[i].GetComponentsInChildren<GoToStage>())
			{
				TweenAlpha fade = tile.GetComponent<TweenAlpha>();
				fade.enabled = true;
				fade.PlayForward();
			}
		}
		PiecePanel.localScale = DummyLinePanel.localScale = CheckerPanel.localScale = Vector3.zero;
		ShowStoreTop(true);
		ShowBullet(true);
		ShowBackButton(true);
		isQuitting = false;
		isRetrying = false;
		gameState = GameState.SET_SELECTION;
	}

	void ShowEnding()
	{
		CreditButton.SendMessage("OnClick");
	}
}
