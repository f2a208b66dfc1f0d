/*
 * Drives the path-drawing rules through Session commands on two boards: stage 51, reached by
 * unlocking set 2 and opening its tile 11, and set 1's first stage with pieces 1, 2 and 3. Each
 * test presses, drags and releases on pieces by number. It then checks the stage's solution list,
 * piece fields, move count and game state. Path joins the solution in the order drawn, so "9,5,4"
 * lists green's cells from the piece pressed first.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Drawing paths. Stage 51 (set 2, tile 11) is a 3 by 4 board: green 9-5-4 and orange 8-5-6
/// through the junction 5; green's 9-5 is a diagonal that orange's 8-6 would cross.
/// </summary>
public class PathTests
{
	static Session Stage51()
	{
		// WithSets restarts on a save with set 2 unlocked, and "click next" then turns the set
		// list to set 2 before tile 11 is entered.
		Session s = Session.WithSets(2).ToSets();
		s.Run("click next", "wait 1.5");
		return s.Enter(11);
	}

	static string Path(Session s) { return string.Join(",", s.Stage.solution); }
	static GamePieceController Piece(Session s, int n) { return s.Find("piece " + n).GetComponent<GamePieceController>(); }

	[Fact]
	public void DrawingAColourToItsTwinFinishesIt()
	{
		using (Session s = Stage51())
		{
			string printed = s.Run("press piece 9", "drag piece 5");
			Assert.Contains("sound: Step2", printed);
			// One drag counts as one move, and the label shows it against stage 51's move limit of
			// 7.
			Assert.Equal(1, s.Stage.currentStageMoves);
			Assert.Equal("1 / 7", s.Helper.MovesText.text);
			s.Run("drag piece 4", "release");
			Assert.Equal("9,5,4", Path(s));
			Assert.True(Piece(s, 9).isFinished && Piece(s, 4).isFinished);
			Assert.Equal("Shape-1-full-fin", Piece(s, 4).GetComponent<UISprite>().spriteName);
			// Orange has not been drawn, so the stage stays in game rather than reaching the score
			// board.
			Assert.False(Piece(s, 8).isFinished);
			Assert.Equal(GameState.IN_GAME, s.Helper.gameState);
		}
	}

	[Fact]
	public void PathsStartOnlyOnAnEmptyPioneer()
	{
		using (Session s = new Session().ToSets().Enter(1))
		{
			s.Run("press piece 2", "drag piece 3", "release");
			// Piece 2 is not a start, so the drag adds nothing and costs no move.
			Assert.Equal("", Path(s));
			Assert.Equal(0, s.Stage.currentStageMoves);
			// A press that draws nothing gives the start back.
			s.Run("press piece 1", "release");
			Assert.Equal("", Path(s));
			// 9 is the resting order for a plain piece here; piece 4 returns to the same value
			// after being walked off.
			Assert.Equal(9, Piece(s, 1).order);
		}
	}

	[Fact]
	public void AWrongColourIsOutlinedAndNotEntered()
	{
		using (Session s = Stage51())
		{
			s.Run("press piece 9", "drag piece 8");
			// The orange cell is outlined but not entered, so the path stays at its start.
			Assert.Equal("9", Path(s));
			Assert.NotNull(Piece(s, 8).Outline);
			Assert.True(Piece(s, 8).Outline.GetComponent<OutlineController>().loop);
			s.Run("drag piece 5");
			Assert.False(Piece(s, 8).Outline.GetComponent<OutlineController>().loop);
			Assert.Equal("9,5", Path(s));
		}
	}

	[Fact]
	public void CrossingAnotherLineIsBlockedAlsoWithReusedLines()
	{
		using (Session s = Stage51())
		{
			// Orange's 8-6 would cross green's 9-5 diagonal, so the orange path is refused and
			// only green's cells remain.
			s.Run("press piece 9", "drag piece 5", "drag piece 4", "release", "press piece 8", "drag piece 6", "release");
			Assert.Equal("9,5,4", Path(s));
			// Cleared and drawn again, green's lines come back from the pool.
			s.Run("press piece 9", "release", "press piece 9", "drag piece 5", "drag piece 4", "release", "press piece 8", "drag piece 6", "release");
			Assert.Equal("9,5,4", Path(s));
		}
	}

	[Fact]
	public void WalkingBackCuttingAndPressingThePioneerUndoMoves()
	{
		using (Session s = Stage51())
		{
			// Dragging back onto 5 from 4 trims 4 off the end of the path.
			s.Run("press piece 9", "drag piece 5", "drag piece 4", "drag piece 5");
			Assert.Equal("9,5", Path(s));
			Assert.Equal(9, Piece(s, 4).order);
			// Pressing a middle cell and releasing cuts everything after it, so 4 ends with
			// current 0.
			s.Run("drag piece 4", "release", "press piece 5", "release");
			Assert.Equal("9,5", Path(s));
			Assert.Equal(0, Piece(s, 4).current);
			s.Run("press piece 9", "release");
			Assert.Equal("", Path(s));
			// The junction rests at order 8 when empty, 9 with one colour through it and 10 with
			// two, as the next test shows.
			Assert.Equal(8, Piece(s, 5).order);
			Assert.Equal(0, s.Helper.CheckerPanel.GetComponentsInChildren<CheckerStatus>().Count(c => c.to != null));
		}
	}

	[Fact]
	public void AJunctionTakesEveryColourThroughIt()
	{
		using (Session s = Stage51())
		{
			s.Run("press piece 9", "drag piece 5", "drag piece 4", "release");
			Assert.Equal(9, Piece(s, 5).order);
			Assert.Equal("rainbow", Piece(s, 5).targetcolor);
			s.Run("press piece 8", "drag piece 5", "drag piece 6", "release");
			Assert.Equal(10, Piece(s, 5).order);
			Assert.Equal(new[] { "green", "orange" }, Piece(s, 5).currentcolor.ToArray());
			Assert.Equal("con2-double", Piece(s, 5).GetComponent<UISprite>().spriteName);
			// Both colours finished completes the board and moves the game to the score board.
			Assert.Equal(GameState.SCOREBOARD, s.Helper.gameState);
		}
	}
}
