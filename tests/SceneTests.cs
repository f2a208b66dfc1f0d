/*
 * Checks behaviour outside path drawing. This covers launch reports from notification ids, the MD5
 * helper, the title screen's moving scenery, outline pooling on a board, and several effects and
 * UI helpers on stage 1. Each test opens its own Session, so printed output and saved state start
 * fresh.
 */
using UnityEngine;
using Xunit;

/// <summary>Launch analytics, MD5 and the scene's behaviours.</summary>
public class SceneTests
{
	[Fact]
	public void LaunchFromAReminderIsReportedByItsNumber()
	{
		using (Session s = new Session())
		{
			// Ids 5, 2, 7 and 8 are sent in that order and expected as First, Second, Third and
			// Fourth. Carriage returns are stripped so the match holds on either line ending.
			foreach (int id in new[] { 5, 2, 7, 8 }) GameData.Instance.gameObject.SendMessage("OnNotificationIdLoaded", id);
			Assert.Contains("GA: Retention:First 1\nGA: Retention:Second 1\nGA: Retention:Third 1\nGA: Retention:Fourth 1", s.Output.Replace("\r", ""));
		}
	}

	[Fact]
	public void Md5SumIsLowercaseHex()
	{
		// The expected value is the MD5 digest of "abc" in lowercase hex, so upper-case output
		// would fail.
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Wrapper.Md5Sum("abc"));
	}

	[Fact]
	public void TitleSceneryMoves()
	{
		using (Session s = new Session())
		{
			Transform spinner = s.Find("UI Root/Container/Shard/Spinner").transform, layer = s.Find("UI Root/Container/Rise/Layer2").transform;
			Transform cloud = s.Find("UI Root/Container/Cloud").transform;
			// After 6 seconds the spinner has turned, the layer has passed 100 and the cloud is
			// still left of 0. By 13 seconds the cloud has crossed 0.
			s.Run("wait 6");
			Assert.NotEqual(0f, spinner.localRotation.eulerAngles.z);
			Assert.True(layer.localPosition.y > 100);
			Assert.True(cloud.localPosition.x > -600 && cloud.localPosition.x < 0);
			s.Run("wait 7");
			Assert.True(cloud.localPosition.x > 0);
			// The layers stop once the first has risen to its mark.
			Assert.Equal(400f, layer.localPosition.y);
			// The sphere zooms away behind the set selection and comes back at its size.
			s.Run("click start", "wait 1.5", "click play", "wait 1.5");
			Assert.False(s.Helper.sphere.activeSelf);
			Assert.Equal(Vector3.one, s.Helper.sphere.transform.localScale);
			Assert.Contains("ZOOM FALSE", s.Output);
		}
	}

	[Fact]
	public void OutlinesPulseUntilReleasedThenGoBackToTheirPools()
	{
		using (Session s = new Session().ToSets().Enter(11))
		{
			string[] solution = s.Solution();
			s.Run(solution[0], solution[1]);
			// Pressing the start and dragging one step shows a pulse taken from the panel's cache.
			// A second later it is inactive again under its cache name, meaning it went back to
			// the pool.
			Transform pulse = s.Helper.PiecePanel.Find("[Cache]Outline2");
			Assert.NotNull(pulse);
			s.Run("wait 1");
			Assert.False(pulse.gameObject.activeSelf);
			Assert.Equal("[Cache]Outline2", pulse.name);

			GameObject wrong = s.Stage.piecearray.Find(p => p.targetcolor == "orange").gameObject;
			// Dragging onto a cell of the wrong colour keeps that cell's outline on while held.
			// Release hides it and clears the piece's Outline field.
			s.Run("drag PiecePanel/" + wrong.name, "wait 2");
			GameObject outline = wrong.GetComponent<GamePieceController>().Outline;
			Assert.True(outline.activeSelf);
			s.Run("release", "wait 1");
			Assert.False(outline.activeSelf);
			Assert.Null(wrong.GetComponent<GamePieceController>().Outline);
		}
	}

	[Fact]
	public void EffectsAndHelpersDoTheirPart()
	{
		using (Session s = new Session().ToSets().Enter(1))
		{
			s.Helper.TutorialPanel.SetActive(true);
			s.Run("click UI Root/HUD/Tutorial/Close");
			Assert.False(s.Helper.TutorialPanel.activeSelf);

			// A hint's glow draws behind the board; the colour flash logs its renderer while it shows.
			s.Data.colorSolution = 1;
			Assert.Contains("SmallFlash (UnityEngine.Renderer)", s.Run("press solution", "drag piece 2", "release", "wait 1"));
			Assert.Equal(-1, s.Stage.piecearray[0].Glow.particleSystem.renderer.sortingOrder);
			Assert.True(s.Find("UI Root/Board/DummyLinePanel/1-2").GetComponent<LineStatus>().compatible);
			Assert.NotNull(s.Find("UI Root/Board/DummyLinePanel/1-2").GetComponent<LineController>());
			Assert.Equal(Color.green, s.Find("UI Root/Designer/Stage").GetComponent<UIButton>().defaultColor);
			Assert.Equal(Color.green, s.Find("UI Root/Designer/Stage2").GetComponent<UISprite>().color);
		}
	}
}
