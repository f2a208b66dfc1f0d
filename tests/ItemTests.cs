using Xunit;

/// <summary>The two hint items, dragged onto a piece, and their refusals.</summary>
public class ItemTests
{
	static Session Stage51(int items)
	{
		Session s = Session.WithSets(2);
		s.Data.colorSolution = s.Data.trackback = items;
		s.ToSets().Run("click next", "wait 1.5");
		return s.Enter(11);
	}

	static string Drop(string item, int piece) { return "press " + item + "|drag piece " + piece + "|release"; }
	static string Use(Session s, string item, int piece) { return s.Run(Drop(item, piece).Split('|')); }

	[Fact]
	public void ColourSolutionRevealsAColourAndIsSpent()
	{
		using (Session s = Stage51(1))
		{
			s.Run("press piece 8", "drag piece 5", "release");
			string printed = Use(s, "solution", 9);
			Assert.Contains("GA: Item:Used:Solution:02:11 1", printed);
			Assert.Equal(GameState.POWERUP, s.Helper.gameState);
			Assert.Equal(0, s.Data.colorSolution);
			// Each line grows to 80% over speed + 0.1 s or less, then snaps full.
			s.Run("wait 0.4");
			Assert.Equal(GameState.POWERUP, s.Helper.gameState);
			s.Run("wait 1");
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
			Assert.Equal(new[] { "9", "5", "4" }, s.Stage.solution.ToArray());
			Assert.Contains("green", s.Stage.UsedColorHint);
			Assert.True(s.Find("piece 4").GetComponent<GamePieceController>().isHint);
			Assert.Equal("0", s.Helper.ColorSolutionText.text);
			// The first use in a run opens the items' tutorial; its Close hides it.
			Assert.True(s.Helper.TutorialPanel.activeSelf);
			Assert.Contains("Solution", s.Helper.TutorialPanelText.GetComponent<UILabel>().text);
			s.Run("click UI Root/HUD/Tutorial/Close");
			Assert.False(s.Helper.TutorialPanel.activeSelf);
		}
	}

	[Fact]
	public void ColourSolutionRefusals()
	{
		using (Session s = Stage51(0))
		{
			// None left: the store opens.
			Assert.Contains("notice: Not enough Item", Use(s, "solution", 9));
			Assert.Equal(GameState.STORE, s.Helper.gameState);
			s.Run("click store close");
			s.Data.colorSolution = 3;
			Use(s, "solution", 9);
			s.Run("wait 1");
			// A hinted piece takes no second hint; a junction takes the next colour, then none.
			Use(s, "solution", 4);
			Assert.Equal(2, s.Data.colorSolution);
			Use(s, "solution", 5);
			s.Run("wait 1");
			Assert.Equal(1, s.Data.colorSolution);
			Assert.Equal(GameState.SCOREBOARD, s.Helper.gameState);
		}
		using (Session s = new Session().ToSets())
		{
			// Outside a stage the item does not move.
			s.Data.colorSolution = 1;
			s.Run("press solution", "drag tile 2", "release");
			Assert.Equal(1, s.Data.colorSolution);
			Assert.Equal(GameState.SET_SELECTION, s.Helper.gameState);
		}
	}

	[Fact]
	public void TracebackTakesBackTheMovesOfAColour()
	{
		using (Session s = Stage51(1))
		{
			s.Run("press piece 8", "drag piece 5", "drag piece 6", "release", "press piece 9", "drag piece 5", "release");
			Assert.Equal(3, s.Stage.currentStageMoves);
			string printed = Use(s, "trackback", 6);
			Assert.Contains("GA: Item:Used:Traceback:02:11 1", printed);
			Assert.Contains("sound: TracebackSound", printed);
			// Each line shrinks over speed + 0.1 s or less; the items' speed is 0.2 s here.
			s.Run("wait 0.4");
			Assert.Equal(GameState.POWERUP, s.Helper.gameState);
			s.Run("wait 1");
			Assert.Equal(new[] { "9", "5" }, s.Stage.solution.ToArray());
			Assert.Equal(1, s.Stage.currentStageMoves);
			Assert.Equal(0, s.Data.trackback);
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
			Assert.True(s.Helper.TutorialPanel.activeSelf);
			Assert.Contains("Traceback", s.Helper.TutorialPanelText.GetComponent<UILabel>().text);
			// The end of the stage hides the tutorial.
			s.Run("press piece 5", "drag piece 4", "release", "press piece 8", "drag piece 5", "drag piece 6", "release", "wait 1");
			Assert.Equal(GameState.SCOREBOARD, s.Helper.gameState);
			Assert.False(s.Helper.TutorialPanel.activeSelf);
		}
	}

	[Fact]
	public void TracebackRefusals()
	{
		using (Session s = Stage51(0))
		{
			s.Run("press piece 9", "drag piece 5", "release");
			Assert.Contains("notice: Not enough Item", Use(s, "trackback", 9));
			s.Run("click store close");
			s.Data.trackback = 1;
			Assert.Contains("can only be used on either blue, orange, or red piece", Use(s, "trackback", 5));
			Assert.Contains("sound: ItemFailSound", Use(s, "trackback", 8));
			Assert.Equal(1, s.Data.trackback);
			s.Data.colorSolution = 1;
			Use(s, "solution", 9);
			s.Run("wait 1");
			Assert.Contains("sound: ItemFailSound", Use(s, "trackback", 9));
			Assert.Equal(1, s.Data.trackback);
		}
	}
}
