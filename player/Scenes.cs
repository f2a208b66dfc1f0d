// The host's part of Unity's scenes: "Splash" and "Intro" built in code from the game's own
// components, wired as an inspector would wire them. No art: sprites are names, clips placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds every scene object in code. Register hands the engine a builder for each scene name and
/// must run before a scene is loaded by that name.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Every object made through Make gets this layer. Objects created directly with new GameObject
	/// (the managers, the camera and UI Root) keep the default layer. The piece and checker prefabs
	/// are moved to their own layers afterwards.
	/// </summary>
	const int UILayer = 5;

	public static void Register()
	{
		// Splash is a single object carrying LoadLevelOnStart, while Intro is built by BuildIntro.
		Engine.RegisterScene("Splash", () => Add<LoadLevelOnStart>(new GameObject("Splash")));
		Engine.RegisterScene("Intro", BuildIntro);
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>
	/// In Unity, assigning transform.parent keeps the world transform. A new object directly under
	/// UI Root (scale 0.01) would end up at local scale 100, so position and scale are set after
	/// parenting to undo that.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.layer = UILayer;
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localScale = Vector3.one;
		return go;
	}

	static UISprite Sprite(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		UISprite sprite = Add<UISprite>(Make(name, parent, x, y, z));
		// The sprite name is the object name in lower case, so "TimeBar" becomes "timebar".
		// Callers that need another name overwrite it, as StageTile's Tile does.
		sprite.spriteName = name.ToLowerInvariant();
		return sprite;
	}

	static UILabel Label(string name, Transform parent, float x, float y, string text)
	{
		UILabel label = Add<UILabel>(Make(name, parent, x, y));
		label.text = text;
		return label;
	}

	static BoxCollider Box(GameObject go, float w, float h)
	{
		BoxCollider box = Add<BoxCollider>(go);
		// Width and height come from the caller, with a fixed depth of 1.
		box.size = new Vector3(w, h, 1f);
		return box;
	}

	/// <summary>A sprite with a collider that takes touches.</summary>
	static GameObject Button(string name, Transform parent, float x, float y, float w = 220, float h = 120)
	{
		// A button defaults to 220×120 UI units.
		GameObject go = Sprite(name, parent, x, y).gameObject;
		Box(go, w, h);
		return go;
	}

	/// <summary>A full-screen panel whose background collider stops touches reaching what lies behind.</summary>
	static GameObject Panel(string name, Transform parent, float z, bool active)
	{
		GameObject go = Make(name, parent, 0, 0, z);
		// The background sits at z 5, behind content at z 0. At 1125×2000 it covers the full
		// 2000-unit UI height, so a touch anywhere lands on the panel or its buttons and never on
		// what lies behind it.
		Box(Make("Background", go.transform, 0, 0, 5), 1125, 2000);
		// Deactivated only after its children are built, so a hidden panel is still fully wired.
		go.SetActive(active);
		return go;
	}

	static T Tween<T>(GameObject go, float duration, bool enabled = false) where T : UITweener
	{
		T tween = Add<T>(go);
		tween.duration = duration;
		// Tweens start disabled by default, so nothing animates until game code enables or plays
		// them. Pass true for tweens that should run at once.
		tween.enabled = enabled;
		return tween;
	}

	static TweenAlpha Fade(GameObject go, float from, float to, float duration = 0.5f)
	{
		TweenAlpha tween = Tween<TweenAlpha>(go, duration);
		tween.from = from;
		tween.to = to;
		return tween;
	}

	static TweenPosition Move(GameObject go, Vector3 from, Vector3 to, float duration = 0.5f)
	{
		TweenPosition tween = Tween<TweenPosition>(go, duration);
		tween.from = from;
		tween.to = to;
		return tween;
	}

	static TweenScale Scale(GameObject go, Vector3 from, Vector3 to, float duration = 0.5f)
	{
		TweenScale tween = Tween<TweenScale>(go, duration);
		tween.from = from;
		tween.to = to;
		return tween;
	}

	/// <summary>
	/// One named placeholder clip per name, in the same order as the names.
	/// </summary>
	static AudioClip[] Clips(params string[] names) { return Array.ConvertAll(names, n => new AudioClip(n)); }

	/// <summary>
	/// Opens a resource embedded in the assembly that holds GameStageController. The name must
	/// match the resource exactly, and callers dispose the reader with using.
	/// </summary>
	static StreamReader Data(string name) { return new StreamReader(typeof(GameStageController).Assembly.GetManifestResourceStream(name)); }

	/// <summary>src/Stages.txt: one stage a line, "WIDTH HEIGHT CHALLENGE COLOR".</summary>
	static void FillStages(StageListController list)
	{
		List<StageListController.StageDefinition> stages = new List<StageListController.StageDefinition>();
		using (StreamReader reader = Data("Stages.txt"))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				// Splits on single spaces. Lines with fewer than four parts, such as blank lines,
				// are skipped, and extra parts are ignored.
				string[] part = line.Split(' ');
				if (part.Length < 4) continue;
				StageListController.StageDefinition stage = new StageListController.StageDefinition();
				// The first two fields become the board size: "5 6 ..." gives (5, 6).
				stage.stageSize = new Vector2(float.Parse(part[0]), float.Parse(part[1]));
				stage.challenge = part[2];
				stage.color = part[3];
				stages.Add(stage);
			}
		}
		// Line order becomes stage order: the first kept line is stage index 0.
		list.stageDefinition = stages.ToArray();
	}

	static GameObject Prefab(GameObject go)
	{
		// Hands the object to Engine.MakePrefab and returns it, so construction can be chained.
		Engine.MakePrefab(go);
		return go;
	}

	static void BuildIntro()
	{
		// Managers first: their Awake runs in this order.
		GameObjectHelper helper = Add<GameObjectHelper>(new GameObject("GameObjectHelper"));
		// Sound effects play from a source on the helper's own object, while the music source goes
		// on GameStageController's object.
		helper.sound = Add<AudioSource>(helper.gameObject);
		// These 19 names map by index 0–18 to the fields assigned below, so inserting or moving a
		// name shifts every later assignment.
		AudioClip[] clips = Clips("Etc", "LockedSound", "BackSound", "StoreSound", "TitleSound", "CreditSound", "StageSound", "PurchaseSound",
			"ItemFailSound", "TracebackSound", "ItemSolutionSound", "ScoreBoardSound", "CoinSound", "StarSound1", "StarSound2", "StarSound3",
			"StageComplete", "OST", "NextPrevSet");
		helper.Etc = clips[0]; helper.LockedSound = clips[1]; helper.BackSound = clips[2]; helper.StoreSound = clips[3];
		helper.TitleSound = clips[4]; helper.CreditSound = clips[5]; helper.StageSound = clips[6]; helper.PurchaseSound = clips[7];
		helper.ItemFailSound = clips[8]; helper.TracebackSound = clips[9]; helper.ItemSolutionSound = clips[10];
		helper.ScoreBoardSound = clips[11]; helper.CoinSound = clips[12]; helper.StarSound1 = clips[13]; helper.StarSound2 = clips[14];
		helper.StarSound3 = clips[15]; helper.StageComplete = clips[16]; helper.OST = clips[17]; helper.NextPrevSet = clips[18];
		helper.StepSound = Clips("Step1", "Step2", "Step3", "Step4", "Step5");
		helper.glowMaterial1 = new Material("GlowGreen");
		helper.glowMaterial2 = new Material("GlowOrange");
		helper.glowMaterial3 = new Material("GlowRed");
		helper.glowMaterial4 = new Material("GlowRainbow");
		helper.RateUrl = "market://details?id=PACKAGE_NAME";

		// Created after the helper and before GameStageController, so, as the note above says,
		// their Awake runs in this order.
		Add<GameData>(new GameObject("GameData"));
		Add<SelvilinPoolManager>(new GameObject("SelvilinPoolManager"));

		GameStageController stage = Add<GameStageController>(new GameObject("GameStageController"));
		helper.music = Add<AudioSource>(stage.gameObject);
		// 40 stages per set matches the 1–40 tile range in Player.Find and the 2×20 wrap layout.
		// State derives the set number by dividing by this value.
		stage.StagePerSets = 40;
		stage.colorList = new List<string> { "green", "orange", "red" };
		stage.stageList = Add<StageListController>(new GameObject("StageList"));
		stage.stageList2 = Add<StageListController>(new GameObject("StageList2"));
		FillStages(stage.stageList);
		// The second list gets the same array reference, not a copy, so a change made through one
		// list shows in the other.
		stage.stageList2.stageDefinition = stage.stageList.stageDefinition;

		AdsController ads = Add<AdsController>(new GameObject("AdsController"));
		ads.GlobalAdUnitLimit = 4;
		ads.GlobalMinStageLimit = 3;
		ads.GlobalAdTime = 240;
		ads.AdmobTime = 90;
		ads.VungleTime = 360;
		ads.ADCTime = 360;
		ads.AdBuddizTime = 120;
		ads.CBTime = 180;

		CreateStage create = Add<CreateStage>(new GameObject("CreateStage"));
		create.dist = new Vector2(130, 150);
		create.delayEachPiece = 0.03f;
		helper.banner = Add<GADBannerController>(new GameObject("GADBannerController"));
		helper.banner.bannerSize = GADBannerSize.SMART_BANNER;

		// The camera: orthographic, 20 world units high; the UI root maps 2000 UI units onto them.
		GameObject camera = new GameObject("Main Camera");
		// Unity's Camera.main finds the camera by this tag.
		camera.tag = "MainCamera";
		// The camera sits at z −10 looking toward +z, so UI objects given lower z values below lie
		// nearer to it.
		camera.transform.position = new Vector3(0, 0, -10);
		helper.cam = Add<Camera>(camera);
		// The mask takes in every layer except Checker and Deleted, so colliders on those two
		// layers, such as the checker prefab's, never receive UI events.
		Add<UICamera>(camera).eventReceiverMask = ~((1 << LayerMask.NameToLayer("Checker")) | (1 << LayerMask.NameToLayer("Deleted")));
		GameObject root = new GameObject("UI Root");
		// A scale of 0.01 maps 2000 UI units onto the 20-unit camera height, so a 1125×2000
		// background spans 11.25×20 world units.
		root.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		Transform ui = root.transform;

		// The build order matters. BuildSets looks up the Play and Store buttons that BuildTitle
		// creates, and BuildPanels extends the balText and FreeVideoButtons arrays created in
		// BuildSets and BuildScoreBoard.
		BuildBoard(helper, stage, ui);
		BuildHud(helper, ui);
		BuildTitle(helper, ui);
		BuildSets(helper, create, ui);
		BuildStrips(helper, create, ui);
		BuildScoreBoard(helper, ui);
		BuildPanels(helper, ui);
		BuildScenery(helper, ui);
	}

	static void BuildBoard(GameObjectHelper helper, GameStageController stage, Transform ui)
	{
		helper.Board = Make("Board", ui);
		// Lines sit at z 2, checkers at z 1 and pieces at z 0, so pieces lie nearest the camera.
		helper.PiecePanel = Make("PiecePanel", helper.Board.transform).transform;
		helper.DummyLinePanel = Make("DummyLinePanel", helper.Board.transform, 0, 0, 2).transform;
		helper.CheckerPanel = Make("CheckerPanel", helper.Board.transform, 0, 0, 1).transform;
		helper.CacheCheckerPanel = Make("CacheCheckerPanel", helper.Board.transform).transform;
		helper.PiecePanels = new List<UIRect>();
		foreach (Transform panel in new Transform[] { helper.PiecePanel, helper.DummyLinePanel, helper.CheckerPanel })
		{
			// The piece, line and checker panels start at zero scale, each with a UIPanel and a
			// disabled position and scale tween. PiecePanels lists their UIPanels in that order.
			// CacheCheckerPanel gets none of these.
			panel.localScale = Vector3.zero;
			helper.PiecePanels.Add(Add<UIPanel>(panel.gameObject));
			Tween<TweenPosition>(panel.gameObject, 0.5f);
			Tween<TweenScale>(panel.gameObject, 0.5f);
		}

		// Has no parent, so the template is a root object. The "Piece" layer replaces the UI layer
		// that Make set.
		GameObject piece = Prefab(Sprite("GamePieceTemplate", null).gameObject);
		piece.layer = LayerMask.NameToLayer("Piece");
		piece.GetComponent<UISprite>().SetDimensions(250, 250);
		Box(piece, 250, 250);
		GamePieceController pieceController = Add<GamePieceController>(piece);
		// The lists start empty rather than null.
		pieceController.checker = new List<Transform>();
		pieceController.currentcolor = new List<string>();
		pieceController.Glow = Make("Glow", piece.transform);
		Add<ParticleSystem>(pieceController.Glow);
		Add<Renderer>(pieceController.Glow).material = new Material("Glow");
		Add<ParticleLayer>(pieceController.Glow).LayerName = "Glow";
		// The particle glow child stays hidden until game code turns it on.
		pieceController.Glow.SetActive(false);
		helper.PieceTemplate = piece;

		GameObject checker = Prefab(Sprite("Checker", null).gameObject);
		checker.layer = LayerMask.NameToLayer("Checker");
		// The visible sprite is only 2×16, while its collider is 20×30 and centred 100 units to
		// the side.
		checker.GetComponent<UISprite>().SetDimensions(2, 16);
		BoxCollider checkerBox = Box(checker, 20, 30);
		checkerBox.center = new Vector3(100, 0, 0);
		// This second size gives the box a depth of 10 instead of the 1 that Box set. The collider
		// starts disabled.
		checkerBox.size = new Vector3(20, 30, 10);
		checkerBox.enabled = false;
		Sprite("Sprite", checker.transform);
		Add<CheckerStatus>(checker);
		Add<CheckerController>(checker);
		stage.Checker = checker;
		// Besides being stored on the stage controller, the checker is also registered as the
		// resource "Prefabs/Checker".
		Resources.Register("Prefabs/Checker", checker);

		GameObject line = Prefab(Make("DummyLine", null));
		// The line sprite starts zero wide and 12 high.
		Sprite("Sprite", line.transform).SetDimensions(0, 12);
		Add<LineStatus>(line);
		Add<LineController>(line);
		stage.DummyLine = line;

		// Outline and Outline3 use OutlineController, and Outline2 uses OutlineController2.
		helper.OutlineTemplate = Outline<OutlineController>("Outline");
		helper.OutlineTemplate2 = Outline<OutlineController2>("Outline2");
		helper.OutlineTemplate3 = Outline<OutlineController>("Outline3");
	}

	/// <summary>An outline pulse: its scale tween's end calls check (or despawn) as the inspector wires it.</summary>
	static T Outline<T>(string name) where T : MonoBehaviour
	{
		GameObject go = Prefab(Sprite(name, null).gameObject);
		// Both tweens last 0.6 s: alpha runs from 1 to 0 and scale from 1 to 1.3.
		TweenAlpha alpha = Fade(go, 1, 0, 0.6f);
		TweenScale scale = Scale(go, Vector3.one, new Vector3(1.3f, 1.3f, 1f), 0.6f);
		T controller = Add<T>(go);
		// For OutlineController the tweens stay disabled and are handed to the controller, and the
		// end of the scale tween calls its "check". Any other controller gets both tweens enabled
		// at once, with "despawn" called at the end. EventDelegate finds these methods by name, so
		// the names must exist on the controller.
		OutlineController outline = controller as OutlineController;
		if (outline != null)
		{
			outline.sprite = go.GetComponent<UISprite>();
			outline.alpha = alpha;
			outline.scale = scale;
			scale.onFinished.Add(new EventDelegate(outline, "check"));
		}
		else
		{
			alpha.enabled = scale.enabled = true;
			scale.onFinished.Add(new EventDelegate(controller, "despawn"));
		}
		return controller;
	}

	static void BuildHud(GameObjectHelper helper, Transform ui)
	{
		// The HUD sits at z −100, in front of the board.
		Transform hud = Make("HUD", ui, 0, 0, -100).transform;
		helper.StageLabel = Label("StageLabel", hud, 0, 900, "");
		helper.StageLabel.gameObject.SetActive(false);
		helper.TimeText = Label("Time", hud, -400, 900, "");
		helper.TimeSprite = Sprite("TimeBar", hud, -400, 840);
		helper.MovesText = Label("Moves", hud, 250, 900, "");
		helper.MenuButton = Button("Menu", hud, 480, 900, 120, 120);
		Add<MenuButtonController>(helper.MenuButton);
		// The menu button stays hidden until game code shows it.
		helper.MenuButton.SetActive(false);

		UIPanel items = Add<UIPanel>(Make("Items", hud));
		items.widgetsAreStatic = true;
		ItemColorSolution solution = Add<ItemColorSolution>(Button("ColorSolution", items.transform, -300, -850, 200, 200));
		solution.container = items;
		// Both item buttons share the menu button's collider.
		solution.MenuCollider = helper.MenuButton.collider as BoxCollider;
		solution.Animate = true;
		solution.speed = 0.2f;
		solution.OneTimePass = true;
		Trackback trackback = Add<Trackback>(Button("Trackback", items.transform, 300, -850, 200, 200));
		trackback.container = items;
		trackback.MenuCollider = solution.MenuCollider;
		trackback.Animate = true;
		trackback.speed = 0.2f;
		trackback.OneTimePass = true;
		helper.ColorSolutionText = Label("ColorSolutionCount", items.transform, -200, -780, "0");
		helper.TrackbackText = Label("TrackbackCount", items.transform, 400, -780, "0");

		GameObject tutorial = Make("Tutorial", hud, 0, -600);
		helper.TutorialPanel = tutorial;
		// TutorialPanelText receives the fade tween on the text label, not the label itself.
		helper.TutorialPanelText = Fade(Label("Text", tutorial.transform, 0, 0, "").gameObject, 0, 1, 0.5f);
		UIButtonActivate close = Add<UIButtonActivate>(Button("Close", tutorial.transform, 450, 0, 100, 100));
		// Through NGUI's UIButtonActivate, clicking Close sets the tutorial panel inactive.
		close.target = tutorial;
		close.state = false;
		tutorial.SetActive(false);
	}

	static void BuildTitle(GameObjectHelper helper, Transform ui)
	{
		GameObject sphere = Sprite("Sphere", ui, 0, 0, 300).gameObject;
		Add<ZoomBG>(sphere);
		// The sphere, at z 300 far behind everything, gets two disabled scale tweens: 0 to 1 and 1
		// to 4, each over 1 s.
		Scale(sphere, Vector3.zero, Vector3.one, 1f);
		Scale(sphere, Vector3.one, new Vector3(4f, 4f, 1f), 1f);
		helper.sphere = sphere;

		GameObject container = Make("Container", ui, 0, 0, -200);
		helper.Container = container;
		// Covers the whole screen at z 10 behind the title elements, so touches on empty parts of
		// the title land here rather than on the sets behind it.
		Box(Make("Background", container.transform, 0, 0, 10), 1125, 2000);
		Transform c = container.transform;
		TweenPosition longBG = Move(Sprite("LongBG", c, 0, 0, 8).gameObject, Vector3.zero, new Vector3(0, 600, 8), 1f);

		GameObject startShape = Sprite("StartShape", c, 0, 450).gameObject;
		GameObject name = Sprite("Name", c, 0, 250).gameObject;
		GameObject shard = Sprite("Shard", c, 0, 650).gameObject;
		RotateXYZ spin = Add<RotateXYZ>(Sprite("Spinner", shard.transform).gameObject);
		spin.speed = new Vector3(0, 0, 2);
		spin.enabledAtStartUp = true;
		spin.ignoreTimescale = true;

		GameObject play = Button("Play", c, 0, -200, 400, 200);
		// The added UI2DSprite is set to alpha 0. Each button's 0→1 fade, together with its
		// position tween, brings it in: Play moves from y −200 to 0 and Store from −700 to −500.
		Add<UI2DSprite>(play).alpha = 0;
		TweenPosition playPos = Move(play, new Vector3(0, -200, 0), Vector3.zero);
		TweenAlpha playAlpha = Fade(play, 0, 1);
		GameObject store = Button("Store", c, 0, -700, 400, 200);
		Add<UI2DSprite>(store).alpha = 0;
		TweenPosition storePos = Move(store, new Vector3(0, -700, 0), new Vector3(0, -500, 0));
		TweenAlpha storeAlpha = Fade(store, 0, 1);
		Add<GoToSetSelection>(play).Store = store.transform;
		Add<GoToStore>(store);

		GameObject credit = Button("Credit", c, -400, -850, 200, 120);
		credit.GetComponent<UISprite>().alpha = 0;
		TweenAlpha creditAlpha = Fade(credit, 0, 1, 1f);
		ShowCredit show = Add<ShowCredit>(credit);
		helper.CreditButton = credit;

		// TapToStart's GoToMainMenu receives the title and menu tweens. All of them are created
		// here disabled, so it decides when they run.
		GameObject tap = Button("TapToStart", c, 0, -850, 500, 150);
		GoToMainMenu toMenu = Add<GoToMainMenu>(tap);
		toMenu._self = Fade(tap, 1, 0);
		toMenu.startShape = Fade(startShape, 1, 0);
		// These position tweens keep default endpoints because no from or to values are set here.
		toMenu.startShapePosition = Tween<TweenPosition>(startShape, 1f);
		toMenu.nameAlpha = Fade(name, 1, 0);
		toMenu.namePos = Tween<TweenPosition>(name, 1f);
		toMenu.shardAlpha = Fade(shard, 1, 0);
		toMenu.shardPos = Tween<TweenPosition>(shard, 1f);
		toMenu.LongBG = longBG;
		toMenu.PlayPos = playPos;
		toMenu.StorePos = storePos;
		toMenu.PlayAlpha = playAlpha;
		toMenu.StoreAlpha = storeAlpha;
		toMenu.CreditAlpha = creditAlpha;

		ParallaxMovement rise = Add<ParallaxMovement>(Make("Rise", c, 0, -1000, 9));
		// The speeds pair with the layers by index: Layer1 moves at 1 and Layer2 at 2.
		rise.Object = new Transform[] { Sprite("Layer1", rise.transform).transform, Sprite("Layer2", rise.transform).transform };
		rise.speed = new float[] { 1, 2 };
		rise.YTo = 200;
		rise.delay = 0.5f;

		GameObject cloud = Sprite("Cloud", c, -600, 800, 9).gameObject;
		Tween<TweenPosition>(cloud, 1f);
		TweenPositionControl drift = Add<TweenPositionControl>(cloud);
		drift.middlePosition = new Vector3(0, 800, 9);
		drift.lastPosition = new Vector3(600, 800, 9);
		drift.startToMiddleDelay = 1f;
		drift.startToMiddleDuration = 10f;
		drift.startToLastDuration = 20f;

		Add<MusicButtonController>(Button("Music", c, 450, -850, 120, 120));
		Add<Restart>(Button("Restart", c, 450, 900, 120, 120));
		// The localization text is registered as the resource "Localization" before
		// LanguageSelection is added. The popup offers the single item "English".
		using (StreamReader reader = Data("Localization.txt")) Resources.Register("Localization", new TextAsset(reader.ReadToEnd()));
		GameObject language = Button("Language", c, -400, 900, 300, 100);
		Add<UIPopupList>(language).items.Add("English");
		Add<LanguageSelection>(language);

		// Credits: two containers slide in; Back returns to the menu.
		GameObject credits = Make("CreditPanel", ui, 0, 0, -320);
		helper.CreditPanel = credits;
		// The two credit containers slide in from x −1200 and +1200 to x 0 over the default 0.5 s.
		TweenPosition credit1 = Move(Label("CreditContainer1", credits.transform, -1200, 300, "Design and code").gameObject, new Vector3(-1200, 300, 0), new Vector3(0, 300, 0));
		TweenPosition credit2 = Move(Label("CreditContainer2", credits.transform, 1200, -100, "Music and sound").gameObject, new Vector3(1200, -100, 0), new Vector3(0, -100, 0));
		HideCredit hide = Add<HideCredit>(Button("Back", credits.transform, 0, -600));
		// ShowCredit, HideCredit and GoToMainMenu hold the same tween components, not copies, so
		// all three drive one set of animations.
		show.startShape = hide.startShape = toMenu.startShape;
		show.startShapePosition = hide.startShapePosition = toMenu.startShapePosition;
		show.LongBG = hide.LongBG = longBG;
		show.PlayPos = hide.PlayPos = playPos;
		show.StorePos = hide.StorePos = storePos;
		show.PlayAlpha = hide.PlayAlpha = playAlpha;
		show.StoreAlpha = hide.StoreAlpha = storeAlpha;
		show.CreditContainer1 = hide.CreditContainer1 = credit1;
		show.CreditContainer2 = hide.CreditContainer2 = credit2;
		// HideCredit receives the Credit button's fade tween, not the button itself.
		hide.CreditButton = creditAlpha;
		credits.SetActive(false);
	}

	static void BuildSets(GameObjectHelper helper, CreateStage create, Transform ui)
	{
		// The set selection sits at z 100, behind the title container at −200.
		GameObject selection = Make("SetSelection", ui, 0, 0, 100);
		GameObject view = Make("ScrollView", selection.transform);
		helper.scrollView = Add<UIScrollView>(view);
		Add<UIPanel>(view);
		Parallax clouds = Add<Parallax>(Sprite("Clouds", view.transform, 0, 0, 50).gameObject);
		clouds.parallaxCoefficient = 0.2f;
		GameObject grid = Make("Grid", view.transform);
		helper.ScrollViewCenterer = Add<UICenterOnChild>(grid);
		helper.ScrollViewCenterer.springStrength = 12;

		// These lookups need BuildTitle to have run. Every set's Back button gets both transforms.
		Transform play = helper.Container.transform.FindChild("Play"), store = helper.Container.transform.FindChild("Store");
		helper.ScrollViewItem = new List<Transform>();
		helper.ProgressList = new List<UISlider>();
		// Each array holds ten entries, one for each set the loop builds.
		create.StageListContainer = new Transform[10];
		create.LockPanel = new GameObject[10];
		create.Note = new GameObject[10];
		for (int i = 0; i < 10; i++)
		{
			// Sets are placed one screen width apart, so set i sits at x = i × 1125 and Set3 is at
			// 2250.
			GameObject set = Make("Set" + (i + 1), grid.transform, i * 1125, 0);
			Add<UIPanel>(set);
			// The set's own collider, behind its tiles and buttons, over the title area.
			BoxCollider area = Box(set, 1125, 500);
			// The box is centred at y 550 and z 50, so it spans y 300 to 800 behind the set's
			// tiles and buttons.
			area.center = new Vector3(0, 550, 50);
			helper.ScrollViewItem.Add(set.transform);

			GameObject panel = Add<UIWidget>(Make("Panel", set.transform, 0, 650)).gameObject;
			create.Note[i] = Label("Note", panel.transform, 0, -80, "").gameObject;
			Add<Note>(create.Note[i]);
			GameObject title = Make("Panel", panel.transform);
			// Both symbols show the set's Roman numeral, so Set1 shows "I".
			Label("Label", Sprite("Symbol", title.transform, 0, 50).transform, 0, 0, Roman.ToRoman(i + 1));
			Label("Label", Sprite("Symbol2", title.transform, 0, 50).transform, 0, 0, Roman.ToRoman(i + 1));
			helper.ProgressList.Add(Add<UISlider>(Sprite("Progress", panel.transform, 0, -140).gameObject));

			GameObject list = Make("StageListContainer", set.transform);
			create.StageListContainer[i] = list.transform;
			Transform wrap = Make("UIWrap", list.transform).transform;
			// The two wrap groups "0" and "1" each hold a "Widget" panel, at x −520 and 40.
			// Player.Find looks tiles up by exactly these names.
			Add<UIPanel>(Make("Widget", Make("0", wrap).transform, -520, 350)).widgetsAreStatic = true;
			Add<UIPanel>(Make("Widget", Make("1", wrap).transform, 40, 350)).widgetsAreStatic = true;
			Sprite("Line", set.transform, 0, 480);

			GameObject nav = Make("Nav", set.transform, 0, 650);
			Add<UIPanel>(nav);
			// Fades the navigation from 1 to 0 over 0.3 s. The tween is handed to the set's
			// ItemScript.
			TweenAlpha navFade = Fade(nav, 1, 0, 0.3f);
			NavController next = Add<NavController>(Button("Next", nav.transform, 480, 0, 120, 120));
			// Next is given Direction.Left and Prev is given Direction.RIght, as the enum spells
			// it. childNum is the set's index.
			next.direction = NavController.Direction.Left;
			next.childNum = i;
			NavController prev = Add<NavController>(Button("Prev", nav.transform, -480, 0, 120, 120));
			prev.direction = NavController.Direction.RIght;
			prev.childNum = i;
			Add<ItemScript>(set).nav = navFade;

			// The lock covers 1100×800 at z −50, in front of the tiles, so while active it takes
			// touches across the tile area.
			GameObject lockPanel = Button("Lock", set.transform, 0, 0, 1100, 800);
			lockPanel.transform.localPosition = new Vector3(0, 0, -50);
			Add<CheckLock>(lockPanel);
			create.LockPanel[i] = lockPanel;

			GameObject back = Button("Back", set.transform, -480, 850, 120, 120);
			BackToMainMenu toMenu = Add<BackToMainMenu>(back);
			toMenu.Play = play;
			toMenu.Store = store;
			back.SetActive(false);
		}

		// The stage tile that CreateStage copies 40 times a set.
		GameObject tile = Prefab(Make("StageTile", null));
		// Every copy of the tile gets a 120×140 collider.
		Box(tile, 120, 140);
		Add<UIWidget>(tile);
		UISprite tileSprite = Sprite("Tile", tile.transform);
		// Overrides the default name "tile" that Sprite derived from the object name.
		tileSprite.spriteName = "stage-tile";
		Label("Label", tileSprite.transform, 0, 0, "");
		Sprite("Stars", tile.transform, 0, -50);
		Sprite("Sprite", tile.transform, 40, 50);
		// Both tweens start enabled, so each copy fades in from 0 to 1 over 0.3 s as soon as it
		// exists.
		Fade(tile, 0, 1, 0.3f).enabled = true;
		Tween<TweenPosition>(tile, 0.3f, true);
		Add<GoToStage>(tile);
		create.StageListTemplate = tile;

		helper.StoreTop = Make("StoreTop", selection.transform, 0, 0, -10);
		Add<GoToStore2>(Button("Cash", helper.StoreTop.transform, 350, 850, 300, 120));
		// balText starts as a one-element array, and BuildPanels replaces it with three labels.
		UILabel[] balance = { Label("Balance", helper.StoreTop.transform, 100, 850, "") };
		helper.balText = balance;
		GameObject bullet = Sprite("Bullet", selection.transform, 0, -500).gameObject;
		helper.BulletAlpha = Fade(bullet, 0, 1, 0.3f);
	}

	static void BuildStrips(GameObjectHelper helper, CreateStage create, Transform ui)
	{
		// The strips sit at z −550, in front of the HUD, title, score board and panels.
		GameObject strips = Make("Strips", ui, 0, 0, -550);
		// Each pair has one strip on the left (−1) and one on the right (+1). The out parameter
		// writes the position tween straight into CreateStage's matching field.
		create.rotw1 = Strip(strips, "White1", -1, out create.posw1);
		create.rotw2 = Strip(strips, "White2", 1, out create.posw2);
		create.rotg1 = Strip(strips, "Grey1", -1, out create.posg1);
		create.rotg2 = Strip(strips, "Grey2", 1, out create.posg2);
		create.rotb1 = Strip(strips, "Black1", -1, out create.posb1);
		create.rotb2 = Strip(strips, "Black2", 1, out create.posb2);
		helper.BlackPanel = Add<UIPanel>(Make("BlackPanel", strips.transform));
	}

	/// <summary>A strip that swings in over the screen from one side and back out again.</summary>
	static TweenRotation Strip(GameObject strips, string name, int side, out TweenPosition pos)
	{
		GameObject go = Sprite(name, strips.transform, side * 1500, 0).gameObject;
		// The strip moves from x ±1500 to ±300 while its rotation goes from ±30° to 0, each over
		// 0.5 s. White1, for example, travels from −1500 to −300 and from −30° to 0°.
		pos = Move(go, new Vector3(side * 1500, 0, 0), new Vector3(side * 300, 0, 0));
		TweenRotation rot = Tween<TweenRotation>(go, 0.5f);
		rot.from = new Vector3(0, 0, side * 30);
		rot.to = Vector3.zero;
		return rot;
	}

	static void BuildScoreBoard(GameObjectHelper helper, Transform ui)
	{
		GameObject scoreBoard = Make("ScoreBoard", ui, 0, 0, -150);
		ScoreBoardAnimation score = Add<ScoreBoardAnimation>(scoreBoard);
		helper.ScorePanel = score;
		// The board starts at y −2000, one full screen below, and its tween brings it up to y 0.
		GameObject board = Make("Board", scoreBoard.transform, 0, -2000);
		score.Board = Move(board, new Vector3(0, -2000, 0), Vector3.zero);
		Transform b = board.transform;
		Box(Make("Background", b, 0, 0, 5), 1125, 2000);
		score.StageLabel = Label("StageLabel", b, 0, 600, "");
		score.CurrentMovesText = Label("Moves", b, 0, 200, "");
		score.CurrentTimeText = Label("Time", b, 0, 120, "");
		score.TotalMovesText = Label("TotalMoves", b, 200, 200, "");
		score.TotalTimeText = Label("TotalTime", b, 200, 120, "");
		score.Balance = Label("Balance", b, 0, 0, "");
		score.GainedBalance = Label("GainedBalance", b, 0, -80, "");
		score.x2 = Label("x2", b, 250, -80, "x2");
		score.Glow = Fade(Sprite("Glow", b, 0, 400).gameObject, 0, 1);
		string[] side = { "Left", "Middle", "Right" };
		TweenAlpha[] outlineAlpha = new TweenAlpha[3], shineAlpha = new TweenAlpha[3];
		TweenPosition[] outlinePos = new TweenPosition[3];
		TweenScale[] star = new TweenScale[3], shineScale = new TweenScale[3];
		for (int i = 0; i < 3; i++)
		{
			// The three star slots sit at x −250, 0 and 250, from (i − 1) × 250.
			float x = (i - 1) * 250;
			GameObject outline = Sprite("StarOutline" + side[i], b, x, 400).gameObject;
			outlineAlpha[i] = Fade(outline, 0, 1);
			// The outline drops from y 500 to 400 while fading in. Shine and star scale up from 0
			// to 1.
			outlinePos[i] = Move(outline, new Vector3(x, 500, 0), new Vector3(x, 400, 0));
			GameObject shine = Sprite("StarShine" + side[i], b, x, 400).gameObject;
			shineAlpha[i] = Fade(shine, 0, 1);
			shineScale[i] = Scale(shine, Vector3.zero, Vector3.one);
			star[i] = Scale(Sprite("Star" + side[i], b, x, 400).gameObject, Vector3.zero, Vector3.one);
		}
		score.StarOutlineAlphaLeft = outlineAlpha[0]; score.StarOutlineAlphaMiddle = outlineAlpha[1]; score.StarOutlineAlphaRight = outlineAlpha[2];
		score.StarShineAlphaLeft = shineAlpha[0]; score.StarShineAlphaMiddle = shineAlpha[1]; score.StarShineAlphaRight = shineAlpha[2];
		score.StarOutlinePosLeft = outlinePos[0]; score.StarOutlinePosMiddle = outlinePos[1]; score.StarOutlinePosRight = outlinePos[2];
		score.StarLeft = star[0]; score.StarMiddle = star[1]; score.StarRight = star[2];
		score.StarShineScaleLeft = shineScale[0]; score.StarShineScaleMiddle = shineScale[1]; score.StarShineScaleRight = shineScale[2];
		GameObject starTime = Sprite("StarTime", b, -100, 160).gameObject;
		score.StarTimeAlpha = Fade(starTime, 0, 1);
		// StarTime and StarMoves each slide from x −150 to −100 as they fade in.
		score.StarTimePos = Move(starTime, new Vector3(-150, 160, 0), new Vector3(-100, 160, 0));
		GameObject starMoves = Sprite("StarMoves", b, -100, 240).gameObject;
		score.StarMovesAlpha = Fade(starMoves, 0, 1);
		score.StarMovesPos = Move(starMoves, new Vector3(-150, 240, 0), new Vector3(-100, 240, 0));

		NextStageAnimation next = Add<NextStageAnimation>(Button("Next", b, 250, -350));
		next.score = score;
		NextStageAnimation replay = Add<NextStageAnimation>(Button("Replay", b, -250, -350));
		// Replay is built like Next but with stageMod −1.
		replay.stageMod = -1;
		replay.score = score;

		// FreeCoins and MoreCoins occupy the same spot. ScoreOffers holds both, in that order.
		GameObject freeCoins = Button("FreeCoins", b, 0, -600, 400, 120);
		Add<IWantAd>(freeCoins).adLocation = AdLocation.Scoreboard;
		GameObject moreCoins = Button("MoreCoins", b, 0, -600, 400, 120);
		Add<GoToStore2>(moreCoins);
		helper.ScoreOffers = new GameObject[] { freeCoins, moreCoins };
		// SaleIcon returns the icon's pop tween, and the helper stores that tween as SaleIcon.
		helper.SaleIcon = SaleIcon(b, "SaleIcon", 400, 600, AdLocation.Scoreboard);
		// The scoreboard video button starts this list, and BuildPanels appends four more.
		helper.FreeVideoButtons = new List<GameObject> { freeCoins };
		// The gradient sits at z −140, between the HUD (−100) and the score board (−150), and
		// stays hidden until shown.
		helper.Gradient = Sprite("Gradient", ui, 0, 0, -140).gameObject;
		helper.Gradient.SetActive(false);
		scoreBoard.SetActive(false);
	}

	static TweenScale SaleIcon(Transform parent, string name, float x, float y, AdLocation location)
	{
		GameObject icon = Button(name, parent, x, y, 150, 150);
		Add<SaleIconClick>(icon).adLocation = location;
		// The icon pops from scale 0 to 1 over 0.3 s and starts hidden.
		TweenScale pop = Scale(icon, Vector3.zero, Vector3.one, 0.3f);
		icon.SetActive(false);
		return pop;
	}

	static void BuildPanels(GameObjectHelper helper, Transform ui)
	{
		// Each panel in this method gets a lower z than the one before it: Option −200, OptionBox
		// −210, ConfirmBox −250, Store −300, Store2 −350, InsufficientPop −400, NotifPop −450,
		// SalePop −500. A later panel therefore sits nearer the camera than an earlier one.
		// OptionBox is a separate object, not a child of the Option panel.
		helper.OptionPanel = Panel("Option", ui, -200, false);
		helper.OptionBox = Make("OptionBox", ui, 0, 0, -210);
		Add<MenuExitButtonController>(Button("Resume", helper.OptionBox.transform, 0, 200, 400, 120));
		Add<RetryController>(Button("Retry", helper.OptionBox.transform, 0, 0, 400, 120));
		// Quit is set with show true and No with show false. Both target the ConfirmBox panel.
		PanelButton(helper.OptionBox.transform, "Quit", 0, -200, PanelButtonController.Panel.ConfirmBox, true);
		helper.OptionBox.SetActive(false);

		helper.ConfirmBox = Panel("ConfirmBox", ui, -250, false);
		Label("Question", helper.ConfirmBox.transform, 0, 100, "Quit this stage?");
		Add<YesQuitController>(Button("Yes", helper.ConfirmBox.transform, -200, -100));
		PanelButton(helper.ConfirmBox.transform, "No", 200, -100, PanelButtonController.Panel.ConfirmBox, false);

		// The store: items for points, packs and offers through billing.
		helper.Store = Panel("Store", ui, -300, false);
		Transform s = helper.Store.transform;
		PurchaseButton(s, "Solution", 0, 500, PurchaseItem.Item.SOLUTION);
		PurchaseButton(s, "TrackbackItem", 0, 350, PurchaseItem.Item.TRACKBACK);
		PointPacks(s);
		helper.RemoveAdsOffer = PurchaseButton(s, "RemoveAds", -250, -250, PurchaseItem.Item.REMOVE_ADS);
		helper.DoublerOffer = PurchaseButton(s, "PointDoubler", 250, -250, PurchaseItem.Item.POINT_DOUBLER);
		Label("Label", helper.DoublerOffer.transform, 0, 0, "x2 points");
		GameObject storeVideo = Button("FreeCoins", s, 0, -400, 400, 120);
		Add<IWantAd>(storeVideo).adLocation = AdLocation.Store;
		GameObject restore = Button("RestorePurchase", s, 0, -550, 400, 120);
		Add<RestorePurchase>(restore).label = Label("Label", restore.transform, 0, 0, "Restore\nPurchase");
		PanelButton(s, "Close", 450, 850, PanelButtonController.Panel.Store, false);
		UILabel storeBalance = Label("Balance", s, 0, 850, "");

		helper.Store2 = Panel("Store2", ui, -350, false);
		Transform s2 = helper.Store2.transform;
		// Store2 repeats the four point packs but has no item buttons.
		PointPacks(s2);
		GameObject cashVideo = Button("FreeCoins", s2, 0, -400, 400, 120);
		Add<IWantAd>(cashVideo).adLocation = AdLocation.StoreCash;
		helper.SaleIcon2 = SaleIcon(s2, "SaleIcon2", 400, 600, AdLocation.StoreCash);
		PanelButton(s2, "Close", 450, 850, PanelButtonController.Panel.Store2, false);
		UILabel cashBalance = Label("Balance", s2, 0, 850, "");

		helper.InsufficientPop = Panel("InsufficientPop", ui, -400, false);
		Transform ip = helper.InsufficientPop.transform;
		Label("Message", ip, 0, 200, "Not enough points");
		Add<GoToStore2>(Button("GetPoints", ip, 0, 0, 400, 120));
		GameObject insufVideo = Button("FreeCoins", ip, 0, -150, 400, 120);
		Add<IWantAd>(insufVideo).adLocation = AdLocation.InsufficientMoney;
		PanelButton(ip, "Close", 0, -300, PanelButtonController.Panel.InsufficientPop, false);

		helper.NotifPop = Panel("NotifPop", ui, -450, false);
		Transform np = helper.NotifPop.transform;
		Label("Message", np, 0, 200, "You got 500 points!");
		GameObject again = Button("WatchAgain", np, 0, 0, 400, 120);
		IWantAd repeat = Add<IWantAd>(again);
		repeat.isRepeat = true;
		repeat.adLocation = AdLocation.Repeat;
		PanelButton(np, "Close", 0, -200, PanelButtonController.Panel.NotifPop, false);

		helper.SalePop = Panel("SalePop", ui, -500, false);
		Transform sp = helper.SalePop.transform;
		// The offer text reads StarterPoints and StarterItems once, at build time. Later changes
		// to them don't reach this label.
		Label("Offer", sp, 0, 300, "Starter pack: " + helper.StarterPoints + " points, " + helper.StarterItems + " solutions and " + helper.StarterItems + " tracebacks");
		UILabel saleTime = Label("TimeLeft", sp, 0, 150, "");
		PurchaseButton(sp, "Buy", 0, 0, PurchaseItem.Item.EVENT_STARTER);
		Add<CancelSaleItemPop>(Button("Cancel", sp, 0, -200));
		helper.SaleTimeText = new UILabel[] { saleTime };

		// The balance labels are rebuilt in this order: the set selection's label from BuildSets,
		// then the Store's, then Store2's.
		helper.balText = new UILabel[] { helper.balText[0], storeBalance, cashBalance };
		// The video buttons end up in this order: scoreboard, store, Store2, insufficient, watch
		// again.
		helper.FreeVideoButtons.AddRange(new GameObject[] { storeVideo, cashVideo, insufVideo, again });

		helper.SimpleNotif = Label("SimpleNotif", ui, 0, 300, "");
		// At z −600 this is the nearest UI object. Player.Watch prints its text while it is
		// active.
		helper.SimpleNotif.transform.localPosition = new Vector3(0, 300, -600);
		helper.SimpleNotif.gameObject.SetActive(false);
		helper.error = Add<ErrorMessage>(Label("Error", ui, 0, -300, "").gameObject);
		helper.error.gameObject.SetActive(false);
	}

	static GameObject PurchaseButton(Transform parent, string name, float x, float y, PurchaseItem.Item item)
	{
		// A 400×120 button whose PurchaseItem is set to the given item.
		GameObject button = Button(name, parent, x, y, 400, 120);
		Add<PurchaseItem>(button).item = item;
		return button;
	}

	static void PointPacks(Transform parent)
	{
		// A 2×2 grid at x ±250 and y 150 and 0. Because it is called for both Store and Store2,
		// each pack button exists twice, under different parents.
		PurchaseButton(parent, "Points5000", -250, 150, PurchaseItem.Item.POINTS_5000);
		PurchaseButton(parent, "Points15000", 250, 150, PurchaseItem.Item.POINTS_15000);
		PurchaseButton(parent, "Points25000", -250, 0, PurchaseItem.Item.POINTS_25000);
		PurchaseButton(parent, "Points50000", 250, 0, PurchaseItem.Item.POINTS_50000);
	}

	static void PanelButton(Transform parent, string name, float x, float y, PanelButtonController.Panel panel, bool show)
	{
		// The button uses Button's default 220×120 size.
		PanelButtonController button = Add<PanelButtonController>(Button(name, parent, x, y));
		button.panel = panel;
		button.show = show;
	}

	/// <summary>The rest: "+1" effect, colour flash and the stage designer's buttons.</summary>
	static void BuildScenery(GameObjectHelper helper, Transform ui)
	{
		GameObject plus = Prefab(Label("PlusOne", null, 0, 0, "+1").gameObject);
		// The "+1" template rises 100 units over 1 s, and its tween is already enabled.
		Move(plus, Vector3.zero, new Vector3(0, 100, 0), 1f).enabled = true;
		helper.PlusOne = plus;

		GameObject flash = Sprite("SmallFlash", ui, 0, 0, -120).gameObject;
		Add<Renderer>(flash).material = new Material("Flash");
		Add<LayerSystem>(flash).LayerName = "Effects";
		helper.SmallFlash = Fade(flash, 1, 0, 0.3f);
		// The flash fades from 1 to 0 over 0.3 s. It stays hidden until game code shows it.
		flash.SetActive(false);

		// The stage designer's buttons, off screen: green for stages that have a board.
		GameObject designer = Make("Designer", ui, 5000, 0);
		Add<UIButton>(Sprite("Stage", designer.transform).gameObject);
		// FindChild fetches the objects that were just created. buttonstate goes on Stage and
		// buttonstate1 on Stage2.
		Add<buttonstate>(designer.transform.FindChild("Stage").gameObject);
		Add<UIButton>(Sprite("Stage2", designer.transform, 0, -150).gameObject);
		Add<buttonstate1>(designer.transform.FindChild("Stage2").gameObject);
		PieceController piece = Add<PieceController>(Sprite("Piece", designer.transform, 0, -300).gameObject);
		Label("Label", piece.transform, 0, 0, "");
		// The lists start empty rather than null.
		piece.checker = new List<Transform>();
		piece.currentcolor = new List<string>();
	}
}
