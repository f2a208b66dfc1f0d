/*
 * Plays whole stages through Session commands and checks what a clear leaves behind: stars and
 * coins in GameData, the set list's tiles, notes, progress bars and locks, the score board's
 * buttons, and the option menu's pause, retry and quit. Tests that need a prepared save write
 * GameData fields on a first session and then call Restart. Restart saves, disposes that session
 * and starts a new one on the same prefs file, so only the last session sits in a using block.
 * Tile 40 is set 1's last stage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The stage list, starting and winning stages, the score board and the options.</summary>
public class StageTests
{
	static Transform Tile(Session s, int tile) { return s.Find("tile " + tile).transform; }

	[Fact]
	public void StageListShowsTheSavedResults()
	{
		// The wait lets the win finish before Restart saves and reloads.
		Session first = new Session().ToSets().Enter(1);
		first.Solve();
		first.Run("wait 4");
		using (Session s = first.Restart().ToSets())
		{
			Assert.Equal("icon-3star", Tile(s, 1).FindChild("Stars").GetComponent<UISprite>().spriteName);
			Assert.Equal("stage-tile-finish", Tile(s, 1).FindChild("Tile").GetComponent<UISprite>().spriteName);
			Assert.False(Tile(s, 2).FindChild("Stars").GetComponent<UISprite>().enabled);
			Assert.Equal("1 / 40", s.Text("UI Root/SetSelection/ScrollView/Grid/Set1/Panel/Note"));
			Assert.Equal(3f / 120, s.Helper.ProgressList[0].value, 4);
			// Set 2 stays locked after one clear in set 1, while set 1 is open.
			Assert.True(s.Helper.ScrollViewItem[1].FindChild("Lock").gameObject.activeSelf);
			Assert.False(s.Helper.ScrollViewItem[0].FindChild("Lock").gameObject.activeSelf);
		}
	}

	[Fact]
	public void StartingAStageBuildsAndFramesTheBoard()
	{
		using (Session s = new Session().ToSets().Enter(1))
		{
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
			Assert.Equal(new[] { "1", "2", "3" }, s.Stage.piecearray.Select(p => p.name).ToArray());
			Assert.Equal(1125f / 990, s.Helper.Mult, 4);
			Assert.Equal(new Vector3(1125f / 990, 1125f / 990, 1), s.Helper.PiecePanel.localScale);
			Assert.Equal("0 / 3", s.Helper.MovesText.text);
			Assert.Equal("I - 1", s.Helper.StageLabel.text);
			Assert.True(s.Helper.MenuButton.activeSelf);
			s.Run("wait 2");
			// Stage 1's time is 10, as the limits test shows, so 2 seconds in the timer reads 8.
			Assert.Equal("8", s.Helper.TimeText.text);
		}
	}

	[Fact]
	public void TheLaunchedTileIsLeftAtItsSlotAndLaunchesOnce()
	{
		// On a first run, and on a later one with a second tap during the launch.
		foreach (bool firstRun in new[] { true, false })
			using (Session s = (firstRun ? new Session() : Session.WithSets()).ToSets())
			{
				Transform tile = Tile(s, 2);
				Vector3 slot = tile.GetComponent<TweenPosition>().to;
				// The second tap 0.3 seconds into the launch must neither move the tile's slot nor
				// launch the stage again.
				string printed = s.Run("click tile 2", "wait 0.3", "click tile 2", "wait 3");
				Assert.Equal(slot, tile.localPosition);
				Assert.Equal(slot, tile.GetComponent<TweenPosition>().to);
				// Splitting on the sound text gives one more piece than there are plays, so at
				// most 2 pieces means at most one launch sound.
				Assert.True(printed.Split("sound: StageSound").Length <= 2);
				Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
			}
	}

	[Fact]
	public void TimeAndMoveLimitsFollowTheBoard()
	{
		using (Session s = Session.WithSets(2).ToSets().Enter(1))
		{
			Assert.Equal(10f, s.Stage.stageTime);
			Assert.Equal(3, s.Stage.stageMoves);
			// Stage 51: two colours of three, one junction, 3 by 4.
			s.Run("click menu", "wait 1.2", "click quit", "click yes", "wait 4", "click next", "wait 1.5");
			s.Enter(11);
			Assert.Equal(8f, s.Stage.stageTime);
			Assert.Equal(7, s.Stage.stageMoves);
		}
	}

	[Fact]
	public void WinPaysStarsSavesAndShowsTheScoreBoard()
	{
		using (Session s = new Session().ToSets().Enter(1))
		{
			// Three stars on a first clear record 7 for tile 1 and pay 300. stageNumber already
			// reads 1, one past tile 1's index 0.
			string printed = s.Solve() + s.Run("wait 4");
			Assert.Equal(GameState.SCOREBOARD, s.Helper.gameState);
			Assert.Equal(7, s.Data.ClearedStage[0]);
			Assert.Equal(300m, s.Data.Balance);
			Assert.Equal(1, s.Stage.stageNumber);
			Assert.Equal("icon-3star", s.Helper.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName);
			Assert.Equal("1 / 40", s.Helper.CurrentNote.GetComponent<UILabel>().text);
			Assert.Contains("sound: StarSound3", printed);
			Assert.Contains("GA: Moves:01:01", printed);
			Assert.Equal("[ffb628]300", s.Helper.ScorePanel.Balance.text);
			Assert.Equal("I - 1", s.Helper.ScorePanel.StageLabel.text);
		}
	}

	[Fact]
	public void StarsAndCoinsForFirstClearsAndReplays()
	{
		using (Session s = new Session().ToSets().Enter(1))
		{
			// Over both limits: one star, 100 coins.
			s.Run("press piece 1", "drag piece 2", "drag piece 1", "drag piece 2", "drag piece 1", "drag piece 2", "wait 11", "drag piece 3", "release", "wait 4");
			Assert.Equal(4, s.Data.ClearedStage[0]);
			Assert.Equal(100m, s.Data.Balance);
			// A replay with three stars pays only the two new ones.
			s.Run("click replay", "wait 4");
			s.Solve();
			s.Run("wait 4");
			Assert.Equal(7, s.Data.ClearedStage[0]);
			Assert.Equal(300m, s.Data.Balance);
			// A third clear pays nothing.
			s.Run("click replay", "wait 4");
			s.Solve();
			s.Run("wait 4");
			Assert.Equal(300m, s.Data.Balance);
		}
	}

	[Fact]
	public void DoublerDoublesWhatIsPaidNotWhatIsShown()
	{
		using (Session s = new Session().ToSets().Enter(1))
		{
			// With the doubler owned, 300 is earned but 600 is paid. The gained label still shows
			// 300, and the x2 mark fades in later.
			s.Data.pointDoubler = 1;
			s.Solve();
			s.Run("wait 1");
			Assert.Equal(600m, s.Data.Balance);
			Assert.Equal("[ffb628]300 )", s.Helper.ScorePanel.GainedBalance.text);
			s.Run("wait 3");
			Assert.Equal(1f, s.Helper.ScorePanel.x2.alpha);
		}
	}

	[Fact]
	public void ClearingASetUnlocksTheNextAndShowsIt()
	{
		Session first = new Session();
		// Tiles 1 to 39 of set 1 are marked cleared with three stars, so clearing tile 40
		// completes the set.
		for (int i = 0; i < 39; i++) first.Data.ClearedStage[i] = 7;
		using (Session s = first.Restart().ToSets().Enter(40))
		{
			s.Solve();
			s.Run("wait 4");
			Assert.Contains(2, s.Data.UnlockedSet);
			Assert.True(s.Helper.SpecialPass);
			// A replay first replays; the next stage then shows the new set.
			s.Run("click replay", "wait 4");
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
			s.Solve();
			s.Run("wait 4", "click next stage", "wait 4");
			Assert.Equal(GameState.SET_SELECTION, s.Helper.gameState);
			Assert.Equal("Set2", s.Helper.CurrentPanel.transform.parent.name);
			Assert.False(s.Helper.ScrollViewItem[1].FindChild("Lock").gameObject.activeSelf);
			// Tile 1 of set 2 is stage index 40, following set 1's indices 0 to 39.
			s.Enter(1);
			Assert.Equal(40, s.Stage.stageNumber);
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
		}
	}

	[Fact]
	public void NextStageInALockedSetGoesBackToTheListAndInAnOpenSetIsBuiltThere()
	{
		using (Session s = new Session().ToSets().Enter(40))
		{
			s.Solve();
			// With set 2 still locked, next stage goes back to the list on Set1.
			s.Run("wait 4", "click next stage", "wait 4");
			Assert.Equal(GameState.SET_SELECTION, s.Helper.gameState);
			Assert.Equal("Set1", s.Helper.CurrentPanel.transform.parent.name);
		}
		// With set 2 unlocked, next stage builds its first tile directly.
		using (Session s = Session.WithSets(2).ToSets().Enter(40))
		{
			s.Solve();
			s.Run("wait 4", "click next stage", "wait 4");
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
			Assert.Equal(40, s.Stage.stageNumber);
			Assert.Equal("Set2", s.Helper.CurrentPanel.transform.parent.name);
			Assert.Equal("II - 1", s.Helper.StageLabel.text);
		}
	}

	[Fact]
	public void ClearingTheLastSetEndsTheGameWithTheCredits()
	{
		Session first = new Session();
		// Range(2, 9) yields sets 2 to 10. Stages 360 to 398 are then marked cleared, leaving
		// index 399 for tile 40.
		first.Data.UnlockedSet.AddRange(Enumerable.Range(2, 9));
		for (int i = 360; i < 399; i++) first.Data.ClearedStage[i] = 7;
		first.Data.showAdvertisement = 0;
		using (Session s = first.Restart().ToSets())
		{
			s.Run("click prev", "wait 1.5");
			s.Enter(40).Solve();
			s.Run("wait 4");
			Assert.True(s.Helper.isCompletingGame);
			// The sale pop-up is dismissed first, and the next-stage button then leads into the
			// credits.
			s.Run("click sale cancel", "click next stage", "wait 6");
			Assert.Equal(GameState.CREDITS, s.Helper.gameState);
			Assert.True(s.Helper.Container.activeSelf);
			Assert.DoesNotContain(401, s.Data.UnlockedSet);
		}
	}

	[Fact]
	public void ScoreBoardLeadsToTheNextStageOrAReplay()
	{
		using (Session s = new Session().ToSets().Enter(1))
		{
			s.Solve();
			s.Run("wait 4", "click next stage", "wait 4");
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
			Assert.Equal(1, s.Stage.stageNumber);
			Assert.False(s.Helper.ScorePanel.gameObject.activeSelf);
			// Each piece in piecearray has exactly one controller under the panel, and no checkers
			// are left over from the previous board.
			Assert.Equal(s.Stage.piecearray.Count, s.Helper.PiecePanel.GetComponentsInChildren<GamePieceController>().Length);
			Assert.Equal(0, s.Helper.CheckerPanel.childCount);
			// Stage 1 hid its first pieces; back from the pool they show again.
			Assert.All(s.Stage.piecearray, p => Assert.Equal(1f, p.GetComponent<UISprite>().alpha));
			s.Solve();
			s.Run("wait 4", "click replay", "wait 4");
			Assert.Equal(1, s.Stage.stageNumber);
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
			Assert.Equal(0, s.Stage.currentStageMoves);
		}
	}

	[Fact]
	public void OptionsPauseRetryAndQuitThroughTheConfirmBox()
	{
		using (Session s = new Session().ToSets().Enter(2))
		{
			// The first solution command reads press piece N, and its third word is N. So this
			// presses the start and releases without drawing.
			s.Run("press piece " + s.Solution()[0].Split(' ')[2], "release", "click menu", "wait 1.2");
			Assert.Equal(GameState.OPTION, s.Helper.gameState);
			Assert.False(s.Helper.Board.activeSelf);
			float time = s.Stage.currentStageTimes;
			s.Run("wait 1");
			// The option menu holds the clock still.
			Assert.Equal(time, s.Stage.currentStageTimes);
			s.Run("click resume");
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
			Assert.True(s.Helper.Board.activeSelf);

			s.Run("wait 1", "click menu", "wait 1.2", "click retry", "wait 4");
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
			Assert.Equal(1, s.Stage.stageNumber);
			// Retry restarts tile 2, at index 1, with its clock near zero.
			Assert.True(s.Stage.currentStageTimes < 3);

			s.Run("wait 1", "click menu", "wait 1.2", "click quit");
			Assert.Equal(GameState.CONFIRM_OPTION, s.Helper.gameState);
			s.Run("click resume");
			// Resume does nothing while the confirm box is up.
			Assert.Equal(GameState.CONFIRM_OPTION, s.Helper.gameState);
			s.Run("click no");
			Assert.Equal(GameState.OPTION, s.Helper.gameState);
			s.Run("click quit", "click yes", "wait 4");
			Assert.Equal(GameState.SET_SELECTION, s.Helper.gameState);
			Assert.False(s.Helper.OptionBox.activeSelf);
			Assert.True(s.Find("tile 2").activeInHierarchy);
			Assert.True(s.Find("back").collider.enabled);
			Assert.Equal(Vector3.zero, s.Helper.PiecePanel.localScale);
		}
	}

	[Fact]
	public void ProgressIsKeptEncryptedBetweenRuns()
	{
		Session first = new Session().ToSets().Enter(1);
		first.Solve();
		first.Run("wait 4");
		first.Data.trackback = 2;
		using (Session s = first.Restart())
		{
			Assert.Equal(300m, s.Data.Balance);
			Assert.Equal(7, s.Data.ClearedStage[0]);
			Assert.Equal(2, s.Data.trackback);
			// The saved string does not contain the field name Balance in plain text.
			Assert.DoesNotContain("Balance", PlayerPrefs.GetString("data"));
			// Output holds only the new session's writes, so loading an existing save is not
			// reported as a new user.
			Assert.DoesNotContain("GA: new user", s.Output);
			Assert.Equal("2", s.Helper.TrackbackText.text);
		}
	}
}
