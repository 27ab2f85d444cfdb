/*
 * Plays the Savonlinna and Maastricht Aachen levels with chosen tutorials and checks when each one
 * appears, that it pauses the level, and that showing it saves a seen flag in PlayerPrefs. The
 * tests also check how closing, browsing and the pause popup's button move between pages. Showing
 * and Pages are the two probes: one tells whether an active Tutorial object exists, the other
 * lists the page objects under the tutorial panel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The tutorials: shown once each as the level calls them, browsed, and shown again from the pause popup.</summary>
public class TutorialTests : HallTest
{
	static bool Showing { get { return GameObject.Find("Tutorial") != null; } }

	static string[] Pages()
	{
		// A short play first lets a frame pass, so pages replaced by the last press are read after
		// Unity's deferred Destroy has removed them.
		Play(0.1f);
		return Enumerable.Range(0, Menu.m_tutorialpanel.transform.GetChildCount()).Select(i => Menu.m_tutorialpanel.transform.GetChild(i).name).ToArray();
	}

	[Fact]
	public void A_tutorial_shows_once_pausing_the_level_is_saved_as_seen_and_closing_the_patience_one_brings_the_piano_one_then_resumes()
	{
		StartSavonlinna(TutorialType.TUT_PATIENCE, TutorialType.TUT_PIANO);
		Walk(() => Showing);
		// The first tutorial is due about 10 seconds into the level.
		Assert.InRange(Time.timeSinceLevelLoad, 10f, 10.5f);
		Assert.True(Level.IsPaused);
		Assert.Equal("The bar above each passenger shows patience. Do not let it run out.", Menu.m_lbltutorial.text);
		Assert.Equal(new[] { "tut_patience(Clone)" }, Pages());
		Assert.Equal(1, PlayerPrefs.GetInt("tut_patience", 0));
		// Passenger positions are recorded and compared after 2 more seconds to prove the pause
		// stops movement; after the last close, half a second must move them.
		Vector3[] places = Passengers().Select(p => p.transform.position).ToArray();
		Play(2f);
		Assert.Equal(places, Passengers().Select(p => p.transform.position));

		// Closing one of the two due tutorials shows the next at once, keeps the level paused and
		// saves the new one as seen too.
		Press("HideTutorial");
		Assert.Equal("Send a passenger to the piano to play for everyone.", Menu.m_lbltutorial.text);
		Assert.Equal(new[] { "tut_piano(Clone)" }, Pages());
		Assert.True(Level.IsPaused);
		Assert.Equal(1, PlayerPrefs.GetInt("tut_piano", 0));
		Press("HideTutorial");
		Assert.Empty(Pages());
		Assert.False(Showing);
		Assert.False(Level.IsPaused);
		Play(0.5f);
		Assert.NotEqual(places, Passengers().Select(p => p.transform.position));

		// The restarted level plays past the 10-second mark again, and both saved flags keep the
		// tutorials from showing.
		Press("PauseGame");
		Press("RestartLevel");
		WaitForLevel();
		Walk(() => Time.timeSinceLevelLoad > 15f);
		Assert.False(Showing);
	}

	[Fact]
	public void Previous_and_next_browse_the_seen_tutorials_and_stop_at_the_ends_and_the_tutorial_button_shows_the_last_one_again()
	{
		StartSavonlinna(TutorialType.TUT_PATIENCE, TutorialType.TUT_PIANO);
		Walk(() => Showing);
		// On the newest page next is hidden and previous is shown; pressing previous walks back
		// through the earlier pages in the list.
		Assert.False(Menu.m_nexttut.activeSelf);
		Assert.True(Menu.m_prevtut.activeSelf);
		Press("PreviousTutorial");
		Assert.Equal("Two carnival guests meet and share a kiss.", Menu.m_lbltutorial.text);
		Assert.True(Menu.m_nexttut.activeSelf && Menu.m_prevtut.activeSelf);
		// Fifty presses overshoot either end, so the page must stop at the first-passenger
		// tutorial with previous hidden, and then at the patience page with next hidden.
		for (int i = 0; i < 50; i++) Press("PreviousTutorial");
		Assert.Equal("A passenger has arrived. Tap the passenger, then tap the belt where the bags come out.", Menu.m_lbltutorial.text);
		Assert.False(Menu.m_prevtut.activeSelf);
		Assert.Equal(new[] { "tut_first_passenger(Clone)" }, Pages());
		for (int i = 0; i < 50; i++) Press("NextTutorial");
		Assert.Equal("The bar above each passenger shows patience. Do not let it run out.", Menu.m_lbltutorial.text);
		Assert.False(Menu.m_nexttut.activeSelf);
		Assert.True(Level.IsPaused);
		// Closing brings the piano tutorial, and closing that resumes.
		Press("HideTutorial");
		Press("HideTutorial");
		Assert.False(Level.IsPaused);

		Press("PauseGame");
		// The pause popup's tutorial button closes the popup and shows the last tutorial seen,
		// here the piano one, with the level kept paused until it is closed.
		Press("ShowTutorialBlog");
		Assert.Null(GameObject.Find("PausePopup"));
		Assert.True(Showing);
		Assert.True(Level.IsPaused);
		Assert.Equal("Send a passenger to the piano to play for everyone.", Menu.m_lbltutorial.text);
		Assert.False(Menu.m_nexttut.activeSelf);
		Press("HideTutorial");
		Assert.False(Showing);
		Assert.False(Level.IsPaused);
	}

	[Fact]
	public void A_tutorial_due_while_the_level_is_paused_is_dropped_and_not_saved_as_seen()
	{
		StartSavonlinna(TutorialType.TUT_PATIENCE);
		// Pausing at 9 seconds and resuming at 12 spans the 10-second due time; the tutorial is
		// dropped rather than shown later, and its flag stays 0.
		Walk(() => Time.timeSinceLevelLoad > 9f);
		Press("PauseGame");
		Walk(() => Time.timeSinceLevelLoad > 12f);
		Press("PauseGame");
		Walk(() => Time.timeSinceLevelLoad > 30f);
		Assert.False(Showing);
		Assert.Equal(0, PlayerPrefs.GetInt("tut_patience", 0));
	}

	[Fact]
	public void The_violinist_tutorial_shows_10_seconds_after_the_violinist_is_in_the_hall()
	{
		PlayerPrefs.SetInt("level_3_0", 1);
		StartLevel("Maastricht Aachen", 1, TutorialType.TUT_VIOLONIST_EFFECT);
		Walk(() => Showing, 15f);
		// The violinist tutorial's delay is checked to within 0.2 seconds of its 10-second mark.
		Assert.InRange(Time.timeSinceLevelLoad, 10f, 10.2f);
		Assert.Equal("The violin music calms the waiting passengers.", Menu.m_lbltutorial.text);
		Assert.True(Level.IsPaused);
	}
}
