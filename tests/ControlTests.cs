/*
 * Drives levels through the menu's buttons and FingerGestures' raised events, and checks pause,
 * mute, speed-up, the flight panel, camera gestures and taps on passengers. Each test starts a
 * level, moves game time on with Play or with HallTest's Walk, and reads the outcome from Menu,
 * Level and the passengers. The mute and auto-hide parts call Restart, then start the level again,
 * and expect the stored PlayerPrefs to shape the new game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level menu's controls and the player's gestures.</summary>
public class ControlTests : HallTest
{
	/// <summary>
	/// Gives the world position of every passenger, in the order Passengers gives them, so two
	/// calls can be compared element by element to tell whether anyone moved.
	/// </summary>
	static Vector3[] Places() { return Passengers().Select(p => p.transform.position).ToArray(); }

	/// <summary>
	/// Lists the "move" clip speed of every belt, then of every bag, in one array. The pause test
	/// expects every entry to be 0 and then 2. The speed-up test compares each entry with twice its
	/// earlier value.
	/// </summary>
	static float[] Speeds() { return Level.Luggage.Belts.Select(b => b.animation["move"].speed).Concat(Bags().Select(b => b.m_anim["move"].speed)).ToArray(); }

	[Fact]
	public void Pause_stops_passengers_belts_and_events_until_pressed_again_and_leaving_the_app_pauses_the_level()
	{
		StartLevel("Sylt", 3);
		// Waits until bags are out and a passenger is walking, so the freeze check below has
		// motion that a missed pause would change.
		Walk(() => Bags().Length > 0 && Passengers().Any(p => p.IsMoving));
		Press("PauseGame");
		Assert.True(Level.IsPaused);
		Assert.True(Find("PausePopup").activeInHierarchy);
		Vector3[] places = Places();
		Assert.All(Speeds(), s => Assert.Equal(0f, s));
		// Unpaused, a belt jams about 45 s in.
		Walk(() => Time.timeSinceLevelLoad > 120f);
		Assert.Equal(places, Places());
		Assert.False(Menu.m_repair.activeSelf);

		Press("PauseGame");
		Assert.False(Level.IsPaused);
		// The stub's GameObject.Find skips objects that are not active in the hierarchy, so this
		// holds whether the popup was hidden or destroyed.
		Assert.Null(GameObject.Find("PausePopup"));
		Assert.All(Speeds(), s => Assert.Equal(2f, s));
		Play(0.5f);
		Assert.NotEqual(places, Places());
		// Once play resumes, the jam that the pause held back must still come.
		Walk(() => Menu.m_repair.activeSelf);

		Press("PauseGame");
		Press("ShowCancelPopup");
		Assert.True(Find("CancelPopup").activeInHierarchy);
		// Answering No in the cancel popup must resume the game, not just close the popup.
		Press("CancelNo");
		Assert.False(Level.IsPaused);
		Assert.Null(GameObject.Find("CancelPopup"));
		Assert.Null(GameObject.Find("PausePopup"));

		// Unity tells the app it is left, and again when it comes back.
		Menu.gameObject.SendMessage("OnApplicationPause", true);
		Assert.True(Level.IsPaused);
		Assert.True(Find("PausePopup").activeInHierarchy);
		// Coming back to the app does not unpause; the level stays paused until the player presses
		// the button.
		Menu.gameObject.SendMessage("OnApplicationPause", false);
		Assert.True(Level.IsPaused);
	}

	[Fact]
	public void Mute_silences_the_game_and_shows_it_and_again_brings_the_sound_back_and_a_muted_game_starts_muted()
	{
		StartLevel("Sylt", 1);
		// includeInactive true also collects sources on inactive objects, so every source must be
		// silenced, not only the ones playing.
		AudioSource[] sources = Find("GlobalManager").GetComponentsInChildren<AudioSource>(true);
		Press("SwitchMute");
		Assert.Equal("bb__sound_off", Menu.m_mutesprite.spriteName);
		Assert.All(sources, s => Assert.Equal(0f, s.volume));
		Assert.Equal(1, PlayerPrefs.GetInt("ismuted", 0));
		Press("SwitchMute");
		Assert.Equal("bb__sound_normal", Menu.m_mutesprite.spriteName);
		// The restored volumes are per source, 0.5, 0.8 and 0.9, in the depth-first order of
		// GetComponentsInChildren.
		Assert.Equal(new[] { 0.5f, 0.8f, 0.9f }, sources.Select(s => s.volume));
		// A default of 1 makes this fail if the key were missing, so it shows that 0 was actually
		// stored.
		Assert.Equal(0, PlayerPrefs.GetInt("ismuted", 1));

		Press("SwitchMute");
		Restart();
		StartLevel("Sylt", 1);
		Assert.Equal("bb__sound_off", Menu.m_mutesprite.spriteName);
		Assert.All(Find("GlobalManager").GetComponentsInChildren<AudioSource>(true), s => Assert.Equal(0f, s.volume));
	}

	[Fact]
	public void Speedup_doubles_the_speed_of_passengers_belts_bags_and_the_burglar_and_cop_and_wobbles_its_button_until_pressed_again()
	{
		StartSavonlinna();
		Walk(() => Burglar != null && Bags().Length > 0);
		Play(0.1f);
		float[] walk = Passengers().Select(p => p.GetComponent<AIFollow>().speed).ToArray(), belts = Speeds();
		// The wobble is checked on the parent of the sprite, whose localScale must leave
		// Vector3.one while sped up and return to it afterwards.
		Transform button = Menu.m_speedupbutton.transform.parent;
		Press("Speedup");
		Assert.Equal(walk.Select(s => 2 * s), Passengers().Select(p => p.GetComponent<AIFollow>().speed));
		Assert.Equal(belts.Select(s => 2 * s), Speeds());
		Assert.Equal(2f, Burglar.GetComponent<AIFollow>().speed);
		Play(0.2f);
		Assert.NotEqual(Vector3.one, button.localScale);
		Walk(() => Menu.m_cop.activeSelf);
		Press("CallCop");
		Play(0.1f);
		// A cop called while the game is sped up starts at double speed, 4, and drops back to 2
		// when speed-up is turned off.
		Assert.Equal(4f, Cop.GetComponent<AIFollow>().speed);

		Press("Speedup");
		Play(0.1f);
		// Passengers who came in after the first reading are skipped; only the first walk.Length,
		// assumed to keep their order, are compared.
		Assert.Equal(walk, Passengers().Take(walk.Length).Select(p => p.GetComponent<AIFollow>().speed));
		Assert.Equal(belts, Speeds().Take(belts.Length));
		Assert.Equal(2f, Cop.GetComponent<AIFollow>().speed);
		Assert.Equal(Vector3.one, button.localScale);
	}

	[Fact]
	public void The_flight_panel_opens_by_itself_and_by_its_button_and_hides_after_5_seconds_only_with_auto_hide_on()
	{
		StartLevel("Sylt", 1);
		GameObject bottom = Find("/CamPivot/Main Camera/Bottom");
		UISprite arrow = Menu.m_flightinfobutton;
		Walk(() => arrow.spriteName == "arrowDown");
		// The panel opens by itself about 8 s after the level loads.
		Assert.InRange(Time.timeSinceLevelLoad, 7.9f, 8.3f);
		Assert.True(bottom.activeSelf);
		Assert.Equal(-1f, Menu.m_flightInfoAnimation["flightinfo_godown"].speed);
		float opened = Time.time;
		Walk(() => arrow.spriteName == "arrowUp");
		// With auto-hide on, it closes 5 s after it opened, give or take 0.1 s.
		Assert.InRange(Time.time - opened, 4.9f, 5.1f);
		Assert.False(bottom.activeSelf);
		Assert.Equal(1f, Menu.m_flightInfoAnimation["flightinfo_godown"].speed);
		Press("ShowHideFlightInfo");
		Assert.Equal("arrowDown", arrow.spriteName);
		Play(5.1f);
		Assert.Equal("arrowUp", arrow.spriteName);

		Restart();
		// Set after Restart and before StartLevel, so the new level reads auto-hide as off.
		PlayerPrefs.SetInt("autohide", 0);
		StartLevel("Sylt", 1);
		Walk(() => Menu.m_flightinfobutton.spriteName == "arrowDown");
		Play(20f);
		Assert.Equal("arrowDown", Menu.m_flightinfobutton.spriteName);
		Press("ShowHideFlightInfo");
		Assert.Equal("arrowUp", Menu.m_flightinfobutton.spriteName);
	}

	static void Pinch(float delta)
	{
		// The finger points are fixed; only delta changes the zoom.
		Vector2 a = new Vector2(400f, 300f), b = new Vector2(600f, 400f);
		FingerGestures.RaisePinchBegin(a, b);
		FingerGestures.RaisePinchMove(a, b, delta);
		FingerGestures.RaisePinchEnd(a, b);
	}

	[Fact]
	public void Pinching_zooms_between_10_and_33_4_degrees_but_not_while_paused_and_the_camera_button_undoes_zoom_and_turn_and_their_bounds()
	{
		StartLevel("Sylt", 1);
		Camera cam = Camera.main;
		Vector3 at = cam.transform.localPosition;
		Quaternion turn = cam.transform.localRotation;
		Pinch(50f);
		// From 33.4 degrees, a pinch of 50 gives 28.4, so 5 degrees for 50 units. A pinch of 1000
		// is clamped at 10 and one of -1000 at 33.4. The 3 compares to three decimal places.
		Assert.Equal(28.4f, cam.fieldOfView, 3);
		Pinch(1000f);
		Assert.Equal(10f, cam.fieldOfView);
		Pinch(-1000f);
		Assert.Equal(33.4f, cam.fieldOfView);
		Press("PauseGame");
		Pinch(50f);
		// A pinch while paused leaves the field of view where it was.
		Assert.Equal(33.4f, cam.fieldOfView);
		Press("PauseGame");

		Vector2 a = new Vector2(400f, 300f), b = new Vector2(600f, 400f);
		FingerGestures.RaiseRotationBegin(a, b);
		FingerGestures.RaiseRotationMove(a, b, 90f);
		FingerGestures.RaiseRotationEnd(a, b, 90f);
		Pinch(50f);
		Assert.NotEqual(turn, cam.transform.localRotation);
		Assert.NotEqual(at, cam.transform.localPosition);
		// The reset must restore the position and rotation from before the turn and the pinch, and
		// the widest field of view, 33.4.
		Press("ResetCamera");
		Assert.Equal(at, cam.transform.localPosition);
		Assert.Equal(turn, cam.transform.localRotation);
		Assert.Equal(33.4f, cam.fieldOfView);

		// A drag of a frame then moves the camera only by that frame's step.
		Vector2 on = OnScreen(Find("Targetzones/Target_1").transform.position);
		FingerGestures.RaiseDragBegin(on, on);
		FingerGestures.RaiseDragMove(on, new Vector2(2f, 0f));
		Engine.Tick();
		FingerGestures.RaiseDragEnd(on);
		Assert.InRange(Vector3.Distance(at, cam.transform.localPosition), 0.1f, 0.2f);
	}

	[Fact]
	public void A_tap_on_the_empty_floor_selects_no_one_and_leaves_the_selected_passenger_where_he_is()
	{
		StartLevel("Sylt", 1);
		Player p = FirstIn();
		Tap(p);
		Play(() => !p.IsMoving);
		Vector3 at = p.transform.position;
		// A point on the floor away from everyone; the tap must neither deselect p nor send him
		// there.
		FingerGestures.RaiseTap(OnScreen(new Vector3(-5f, 0f, 1f)));
		Play(1f);
		Assert.Equal(new[] { p }, Passengers().Where(x => x.IsSelected));
		Assert.Equal(at, p.transform.position);
	}

	[Fact]
	public void A_double_tap_on_a_passenger_sent_to_his_belt_sends_him_back_to_wait_and_frees_the_target()
	{
		StartLevel("Sylt", 1);
		Player p = FirstIn();
		Tap(p);
		Tap(TargetOf(p));
		Play(0.5f);
		// Half a second after being sent to his belt, p holds it in advance.
		Assert.True(p.IsPreOccupying);
		DoubleTap(p);
		Assert.False(p.IsPreOccupying || TargetOf(p).PreOccupied);
		// Sent back, p's target lies in the waiting area, between -4.1 and -1.9 on z.
		Assert.InRange(p.GetComponent<AIFollow>().targetposition.z, -4.1f, -1.9f);

		// Sent and sent back again and again, he takes a spot of his own each time, and gives it back.
		Play(() => Passengers().Count(x => x.HasTakenWaiting) == 4);
		for (int i = 0; i < 10; i++)
		{
			// The double tap may leave p unselected, so he is tapped first whenever he is not
			// selected.
			if (!p.IsSelected) Tap(p);
			Tap(TargetOf(p));
			Play(0.5f);
			DoubleTap(p);
			// After each round, p's target must differ from every other passenger's, so no two of
			// them share a waiting spot.
			Assert.DoesNotContain(p.GetComponent<AIFollow>().targetposition, Passengers().Where(x => x != p).Select(x => x.GetComponent<AIFollow>().targetposition));
		}
	}
}
