/*
 * Runs sessions through the opening screens to check the first scene load, the title, the main
 * menu, credits, the set selection and the music and language settings, asserting on game state,
 * printed output, scene objects and PlayerPrefs. The restart and music tests build a second
 * session from the first to see what carries into a new run, such as stored prefs, and that
 * handlers from the earlier scene no longer fire.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start, the title, the main menu, credits, the set selection and the settings.</summary>
public class MenuTests
{
	[Fact]
	public void StartLoadsIntroCreatesTheSaveSchedulesRemindersAndShowsTheTitle()
	{
		using (Session s = new Session())
		{
			Assert.Equal("Intro", Engine.LoadedLevel);
			Assert.Equal(GameState.TITLE, s.Helper.gameState);
			// Four reminder notifications are expected at start, counted by their printed lines.
			Assert.Equal(4, s.Output.Split('\n').Count(l => l.StartsWith("notification: #")));
			Assert.Contains("GA: Retention:Manual 1", s.Output);
			Assert.Contains("GA: new user", s.Output);
			Assert.True(PlayerPrefs.HasKey("data"));
			// Billing and the looping soundtrack are checked only after a short wait.
			s.Run("wait 0.2");
			Assert.True(GameBilling.isInited);
			Assert.Contains("music: OST (loop)", s.Output);
		}
	}

	[Fact]
	public void RestartGoesBackToSplashAndAFreshIntro()
	{
		using (Session s = new Session())
		{
			GameObjectHelper before = s.Helper;
			s.Run("click start", "wait 1.5");
			// Banner reports from the first run are counted to compare with the run after restart,
			// where a larger count would mean the old scene's handlers still fire.
			int bannerReports = s.Output.Split('\n').Count(l => l.StartsWith("!!!!"));
			string again = s.Run("click restart", "wait 0.5");
			// The helper held from before compares equal to null once its scene is gone, as a
			// destroyed Unity object does.
			Assert.True(before == null);
			Assert.Equal(GameState.TITLE, s.Helper.gameState);
			Assert.Equal("Intro", Engine.LoadedLevel);
			// The earlier scene's ad handlers are gone: a video pays once, the banner is reported as at first.
			again += s.Run("click start", "wait 1.5", "click store", "wait 1", "click store video", "wait 1");
			// One video is expected to leave the balance at 500, which the test takes as a single
			// payment.
			Assert.Equal(500m, s.Data.Balance);
			Assert.Equal(bannerReports, again.Split('\n').Count(l => l.StartsWith("!!!!")));
		}
	}

	[Fact]
	public void TitleGoesToTheMainMenuOnce()
	{
		using (Session s = new Session())
		{
			Assert.Contains("sound: TitleSound", s.Run("click start"));
			Assert.Equal(GameState.MAINMENU, s.Helper.gameState);
			// The start button's collider is disabled after the first click, so the title cannot
			// be left twice.
			Assert.False(s.Find("start").collider.enabled);
		}
	}

	[Fact]
	public void CreditsShowAndGoBack()
	{
		using (Session s = new Session())
		{
			s.Run("click start", "wait 1.5", "click credit", "wait 2");
			Assert.Equal(GameState.CREDITS, s.Helper.gameState);
			Assert.True(s.Helper.CreditPanel.activeSelf);
			s.Run("click credit back", "wait 1");
			Assert.Equal(GameState.MAINMENU, s.Helper.gameState);
		}
	}

	[Fact]
	public void PlayOpensTheSetSelectionAndBackReturnsToTheMenu()
	{
		using (Session s = new Session().ToSets())
		{
			Assert.Equal(GameState.SET_SELECTION, s.Helper.gameState);
			Assert.False(s.Helper.Container.activeSelf);
			Assert.NotNull(s.Find("back"));
			s.Run("click back", "wait 1.2");
			Assert.Equal(GameState.MAINMENU, s.Helper.gameState);
			Assert.True(s.Helper.Container.activeSelf);
			Assert.Null(s.Find("back"));
		}
	}

	[Fact]
	public void NavigationCentresTheNextSetAndWrapsAround()
	{
		using (Session s = new Session().ToSets())
		{
			Transform view = s.Find("UI Root/SetSelection/ScrollView").transform;
			Transform clouds = s.Find("UI Root/SetSelection/ScrollView/Clouds").transform;
			s.Run("click next", "wait 1.5");
			Assert.Equal("Set2", s.Helper.CurrentPanel.transform.parent.name);
			// Each set is 1125 units wide: moving to Set2 slides the scroll view to -1125 and the
			// clouds by a fifth of that the other way, to 225.
			Assert.Equal(-1125f, view.localPosition.x, 0);
			Assert.Equal(1125f * 0.2f, clouds.localPosition.x, 0);
			// The arrows faded for the move come back once it has settled.
			Assert.Equal(1f, s.Find("UI Root/SetSelection/ScrollView/Grid/Set1/Nav").GetComponent<UIPanel>().alpha);
			// Two steps back from Set2 wrap past Set1 to Set10, nine widths along: -9 × 1125 =
			// -10125.
			s.Run("click prev", "wait 1.2", "click prev", "wait 1.5");
			Assert.Equal("Set10", s.Helper.CurrentPanel.transform.parent.name);
			Assert.Equal(-9 * 1125f, view.localPosition.x, 0);
			Assert.NotNull(s.Find("back"));

			// Pressing the set fades its arrows; lifting the press brings them back, every time.
			for (int i = 0; i < 2; i++)
			{
				s.Run("press UI Root/SetSelection/ScrollView/Grid/Set10", "wait 0.5");
				Assert.Equal(0f, s.Helper.CurrentNav.GetComponent<UIPanel>().alpha);
				s.Run("release", "wait 0.5");
				Assert.Equal(1f, s.Helper.CurrentNav.GetComponent<UIPanel>().alpha);
			}
		}
	}

	[Fact]
	public void LockedSetShowsItsNotice()
	{
		using (Session s = new Session().ToSets())
		{
			// Set2's first tile is locked on a fresh save, so clicking it shows the notice and the
			// selection stays open.
			string printed = s.Run("click next", "wait 1.2", "click tile 1");
			Assert.Contains("notice: Complete previous chapter to unlock this chapter", printed);
			Assert.Contains("sound: LockedSound", printed);
			Assert.Equal(GameState.SET_SELECTION, s.Helper.gameState);
		}
	}

	[Fact]
	public void MusicToggleMutesAndIsKeptForTheNextRun()
	{
		Session s = new Session();
		s.Run("click start", "wait 1.5", "click music");
		// The toggle is stored as music = 0, which the restarted session reads back to start with
		// music muted and sound untouched.
		Assert.True(s.Helper.music.mute);
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		using (Session again = s.Restart())
		{
			Assert.True(again.Helper.music.mute);
			Assert.False(again.Helper.sound.mute);
			Assert.DoesNotContain("music: OST", again.Output);
		}
	}

	[Fact]
	public void LanguageIsPickedFromThePopupList()
	{
		using (Session s = new Session())
		{
			UIPopupList list = s.Find("language").GetComponent<UIPopupList>();
			Assert.Equal(new[] { "English", "French", "German", "Spanish" }, list.items.ToArray());
			Assert.Equal("English", list.value);
			// Picking French from the drop-down sets and stores the language and closes the list,
			// which removes its object.
			s.Run("click start", "wait 1.5", "click language", "click UI Root/Container/Language/Drop-down List/French");
			Assert.Equal("French", Localization.language);
			Assert.Equal("French", PlayerPrefs.GetString("Language"));
			Assert.Null(s.Find("UI Root/Container/Language/Drop-down List"));
		}
	}
}
