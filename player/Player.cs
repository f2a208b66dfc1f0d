// The host's command interpreter: starts the engine on the scenes, steps frames of 1/30 s and feeds
// touches typed as commands through the UI camera. The player program and the tests both use it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Wraps one engine run. Start has to come before Step or Execute, because Step drives the engine,
/// and Watch reads the helper singleton that only the Intro scene creates. Both the engine log and
/// the interpreter's own lines go to the same writer.
/// </summary>
public class Player
{
	/// <summary>
	/// This is the fixed step handed to Engine.Step on every frame. "wait" turns seconds into
	/// frames with it: wait 1.5 gives 1.5 / (1/30) = 45 frames, wait 0.02 rounds 0.6 up to 1 frame,
	/// and wait 0.01 rounds 0.3 down to 0 frames.
	/// </summary>
	public const float Frame = 1f / 30f;

	/// <summary>Short names of the common targets, as the README lists them.</summary>
	static readonly Dictionary<string, string> shortNames = new Dictionary<string, string>
	{
		{ "start", "UI Root/Container/TapToStart" }, { "play", "UI Root/Container/Play" }, { "store", "UI Root/Container/Store" },
		{ "credit", "UI Root/Container/Credit" }, { "credit back", "UI Root/CreditPanel/Back" }, { "music", "UI Root/Container/Music" },
		{ "restart", "UI Root/Container/Restart" }, { "language", "UI Root/Container/Language" },
		{ "cash", "UI Root/SetSelection/StoreTop/Cash" }, { "menu", "UI Root/HUD/Menu" },
		{ "solution", "UI Root/HUD/Items/ColorSolution" }, { "trackback", "UI Root/HUD/Items/Trackback" },
		{ "resume", "UI Root/OptionBox/Resume" }, { "retry", "UI Root/OptionBox/Retry" }, { "quit", "UI Root/OptionBox/Quit" },
		{ "yes", "UI Root/ConfirmBox/Yes" }, { "no", "UI Root/ConfirmBox/No" },
		{ "next stage", "UI Root/ScoreBoard/Board/Next" }, { "replay", "UI Root/ScoreBoard/Board/Replay" },
		{ "free coins", "UI Root/ScoreBoard/Board/FreeCoins" }, { "more coins", "UI Root/ScoreBoard/Board/MoreCoins" },
		{ "sale icon", "UI Root/ScoreBoard/Board/SaleIcon" },
		{ "buy solution", "UI Root/Store/Solution" }, { "buy trackback", "UI Root/Store/TrackbackItem" },
		{ "remove ads", "UI Root/Store/RemoveAds" }, { "point doubler", "UI Root/Store/PointDoubler" },
		{ "restore", "UI Root/Store/RestorePurchase" }, { "store video", "UI Root/Store/FreeCoins" }, { "store close", "UI Root/Store/Close" },
		{ "cash video", "UI Root/Store2/FreeCoins" }, { "cash close", "UI Root/Store2/Close" }, { "sale icon 2", "UI Root/Store2/SaleIcon2" },
		{ "get points", "UI Root/InsufficientPop/GetPoints" }, { "insufficient video", "UI Root/InsufficientPop/FreeCoins" },
		{ "insufficient close", "UI Root/InsufficientPop/Close" },
		{ "watch again", "UI Root/NotifPop/WatchAgain" }, { "notice close", "UI Root/NotifPop/Close" },
		{ "sale buy", "UI Root/SalePop/Buy" }, { "sale cancel", "UI Root/SalePop/Cancel" },
	};

	readonly TextWriter output;
	/// <summary>
	/// Starts at NONE, so the first frame whose helper reports any other state prints a line. A
	/// helper that is still in NONE prints nothing.
	/// </summary>
	GameState lastState = GameState.NONE;
	/// <summary>
	/// Holds the notice text seen on the previous frame, or null while the notice is hidden.
	/// </summary>
	string lastNotice;

	public Player(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>A fresh engine on the given prefs file, loading "Splash" as a build loads its first scene.</summary>
	public void Start(string prefsFile)
	{
		// The engine is reset before its output, prefs file and scenes are set, and scenes are
		// registered before LoadScene asks for "Splash" by name.
		Engine.Reset();
		Engine.Output = output;
		// Set before any scene loads, so game code that reads prefs during scene start-up already
		// uses this file.
		PlayerPrefs.FilePath = prefsFile;
		Scenes.Register();
		Engine.LoadScene("Splash");
		// Runs two frames so the loaded scene's start-up code has run before the first command.
		Step(2);
	}

	public void Step(int frames)
	{
		// Watch runs after every single frame, so a state or notice that lasts only one frame is
		// still reported. A count of zero or less runs nothing.
		for (int i = 0; i < frames; i++)
		{
			Engine.Step(Frame);
			Watch();
		}
	}

	/// <summary>Reports what the screen shows that the log does not: state changes and notices.</summary>
	void Watch()
	{
		GameObjectHelper helper = GameObjectHelper.Instance;
		// During Splash there is no helper yet, so nothing is reported.
		if (helper == null) return;
		if (helper.gameState != lastState)
		{
			lastState = helper.gameState;
			output.WriteLine("[state " + lastState + "]");
		}
		// Only the SimpleNotif object's own active flag is checked (activeSelf), not its parents'.
		string notice = helper.SimpleNotif.gameObject.activeSelf ? helper.SimpleNotif.text : null;
		// Only a new, non-null text prints. Because hiding resets lastNotice to null, the same
		// text shown again later prints again.
		if (notice != null && notice != lastNotice) output.WriteLine("notice: " + notice);
		lastNotice = notice;
	}

	/// <summary>Runs one command; false once the player quits.</summary>
	public bool Execute(string line)
	{
		// Trimming first lets a "#" after leading blanks still mark a comment. Blank and comment
		// lines are skipped but keep the loop going.
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		// The verb runs up to the first space and the rest is the trimmed argument: "click  piece
		// 3" gives verb "click" and arg "piece 3". Verbs are case-sensitive, so "Click" is
		// unknown.
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (verb)
		{
			case "click":
				// Press, one frame, release, one frame: the UI sees the press and the release in
				// separate frames. Nothing is released when the target wasn't found or wasn't on
				// screen.
				if (Touch(arg, UICamera.Press)) { Step(1); UICamera.Release(); Step(1); }
				break;
			case "press":
				if (Touch(arg, UICamera.Press)) Step(1);
				break;
			case "drag":
				if (Touch(arg, UICamera.Move)) Step(1);
				break;
			case "release":
				// Needs no target: it ends whatever touch is current.
				UICamera.Release();
				Step(1);
				break;
			case "wait":
				float seconds;
				// Invariant culture makes "1.5" parse on any locale. A negative number of seconds
				// gives a negative frame count, and Step then runs nothing.
				if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Step(Mathf.RoundToInt(seconds / Frame));
				else output.WriteLine("wait needs seconds, e.g. wait 1.5");
				break;
			case "show":
				Show(arg);
				break;
			case "state":
				State();
				break;
			case "quit":
				// Returning false makes the caller stop reading commands.
				Engine.Quit();
				return false;
			default:
				output.WriteLine("unknown command: " + verb + " (click, press, drag, release, wait, show, state, quit)");
				break;
		}
		return true;
	}

	/// <summary>Finds an active target by its short name, a piece number, a stage tile of the centred set, or its path.</summary>
	public static GameObject Find(string path) { return Find(path, false); }

	/// <summary>With includeInactive, a full path ("UI Root/...") also finds an inactive object.</summary>
	public static GameObject Find(string path, bool includeInactive)
	{
		// The helper is null before Intro exists. The tile and navigation forms then fall through
		// to GameObject.Find with the text as typed.
		GameObjectHelper helper = GameObjectHelper.Instance;
		// Names are matched in lower case, but a path that matches no name keeps its original case
		// for GameObject.Find.
		string key = path.ToLowerInvariant();
		int number;
		// A short name only swaps in its full path and goes on to the lookup below, so with
		// includeInactive it can also reach hidden objects.
		if (shortNames.ContainsKey(key)) path = shortNames[key];
		else if (key.StartsWith("piece ") && int.TryParse(key.Substring(6), out number)) path = "PiecePanel/" + number;
		else if (helper != null && key.StartsWith("tile ") && int.TryParse(key.Substring(5), out number) && number >= 1 && number <= 40)
		{
			// Tiles 1–40 sit in two wrap groups of 20 and are named by their zero-based index.
			// Tile 1 maps to "UIWrap/0/Widget/0" and tile 25 to "UIWrap/1/Widget/24". "tile 0" or
			// "tile 41" fail the range check and fall through to GameObject.Find("tile 41").
			Transform tile = helper.CurrentStageListContainer.transform.FindChild("UIWrap/" + (number - 1) / 20 + "/Widget/" + (number - 1));
			return tile != null && (includeInactive || tile.gameObject.activeInHierarchy) ? tile.gameObject : null;
		}
		else if (helper != null && (key == "next" || key == "prev" || key == "back" || key == "lock"))
		{
			// These words look under whichever set the centerer currently holds, so the same word
			// reaches a different set after scrolling.
			Transform set = helper.ScrollViewCenterer.centeredObject.transform;
			Transform t = set.FindChild(key == "next" ? "Nav/Next" : key == "prev" ? "Nav/Prev" : key == "back" ? "Back" : "Lock");
			return t != null && (includeInactive || t.gameObject.activeInHierarchy) ? t.gameObject : null;
		}
		// Unity's GameObject.Find returns active objects only.
		GameObject found = GameObject.Find(path);
		int slash = path.IndexOf('/');
		// This is the fallback for hidden objects. The first path segment (such as "UI Root") must
		// be active, and Transform.Find then resolves the rest among inactive children too. For
		// example, "UI Root/Store/Close" is found while the Store panel is hidden. A path with no
		// slash, or with a leading one, gets no fallback.
		if (found == null && includeInactive && slash > 0 && GameObject.Find(path.Substring(0, slash)) != null)
		{
			Transform t = GameObject.Find(path.Substring(0, slash)).transform.Find(path.Substring(slash + 1));
			if (t != null) found = t.gameObject;
		}
		return found;
	}

	/// <summary>Puts the touch on the target's screen point: whatever lies on top there takes it.</summary>
	bool Touch(string path, Action<Vector2> touch)
	{
		// Searches without includeInactive, so only active targets can be touched.
		GameObject target = Find(path);
		if (target == null)
		{
			output.WriteLine("no active object: " + path);
			return false;
		}
		BoxCollider box = target.GetComponent<BoxCollider>();
		// Aims at the collider's centre when there is one, because the hit area can be offset from
		// the transform; the Checker prefab's box sits 100 units to one side.
		Vector3 world = box != null ? target.transform.TransformPoint(box.center) : target.transform.position;
		Vector3 screen = GameObjectHelper.Instance.cam.WorldToScreenPoint(world);
		// Rejects points outside the screen rectangle; a point exactly on an edge still passes.
		if (screen.x < 0 || screen.y < 0 || screen.x > Screen.width || screen.y > Screen.height)
		{
			output.WriteLine("not on screen: " + path);
			return false;
		}
		// The raycast shows which object would actually receive the touch, for example a panel
		// background lying on top. That is reported, but the touch is still sent, as a real tap
		// would be.
		GameObject top = UICamera.Raycast(screen);
		if (top != target) output.WriteLine("(the touch lands on " + (top == null ? "nothing" : Path(top)) + ")");
		touch(screen);
		return true;
	}

	/// <summary>
	/// Walks the parents up to the root, giving for example "UI Root/Store/Close". This is the same
	/// form that Find accepts.
	/// </summary>
	static string Path(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	void Show(string path)
	{
		// Passes includeInactive, so hidden panels and their children can still be inspected.
		GameObject go = Find(path, true);
		if (go == null)
		{
			output.WriteLine("no object: " + path);
			return;
		}
		// activeInHierarchy reports inactive when any parent is off.
		string line = Path(go) + (go.activeInHierarchy ? ": active" : ": inactive");
		UILabel label = go.GetComponent<UILabel>();
		UISprite sprite = go.GetComponent<UISprite>();
		UIRect rect = go.GetComponent<UIRect>();
		if (label != null) line += ", text \"" + label.text + "\"";
		if (sprite != null) line += ", sprite " + sprite.spriteName;
		UIPopupList popup = go.GetComponent<UIPopupList>();
		// Prints at most two decimals with a dot: 0.5 prints as "0.5" and 1 as "1".
		if (rect != null) line += ", alpha " + rect.alpha.ToString("0.##", CultureInfo.InvariantCulture);
		if (popup != null) line += ", value " + popup.value;
		// Objects without a collider get neither word.
		if (go.collider != null) line += go.collider.enabled ? ", touchable" : ", not touchable";
		output.WriteLine(line);
	}

	void State()
	{
		GameObjectHelper helper = GameObjectHelper.Instance;
		// Reports "loading" until both the helper and GameData exist, which includes the whole
		// Splash scene.
		if (helper == null || GameData.Instance == null)
		{
			output.WriteLine("state: loading");
			return;
		}
		GameStageController stage = GameStageController.Instance;
		GameData.GameDataModel data = GameData.Instance.data;
		// The stage is shown one-based, with its set in Roman numerals and its place in the set.
		// With StagePerSets 40, stageNumber 45 gives "stage 46 (II - 6)". The balance uses
		// thousands separators (12500 prints as "12,500"), and time uses one decimal.
		output.WriteLine(string.Format(CultureInfo.InvariantCulture,
			"state: {0}, stage {1} ({2}), balance {3:#,##0}, solution {4}, traceback {5}, moves {6}/{7}, time {8:0.0}/{9}",
			helper.gameState, stage.stageNumber + 1, Roman.ToRoman(stage.stageNumber / stage.StagePerSets + 1) + " - " + (stage.stageNumber % stage.StagePerSets + 1),
			data.Balance, data.colorSolution, data.trackback, stage.currentStageMoves, stage.stageMoves, stage.currentStageTimes, stage.stageTime));
	}
}
