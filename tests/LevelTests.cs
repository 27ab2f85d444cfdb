/*
 * Plays whole levels through the menu with taps, as the player does, then checks the level
 * manager, the level menu's labels, the values saved in PlayerPrefs and the reported scores and
 * achievements. Each test starts from LevelTest's fresh state with random seed 2. Several tests
 * call Restart to play a second run; a run keeps only what PlayerPrefs holds, so unlocked levels
 * and counters carry over, while achievement ids are registered again after each Restart. Rows and
 * Shown read the flight panel and the result screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A level as the game plays it: started from the menu, passengers guided by taps, ended, and left.</summary>
public class LevelTests : LevelTest
{
	/// <summary>
	/// Gives the text of every label with this name under the flight panel grid, in child order,
	/// one per flight row; on Sylt 1, Rows("From") gives Hamburg then Berlin.
	/// </summary>
	static string[] Rows(string label)
	{
		return Menu.m_flightinfo.GetComponentsInChildren<UILabel>().Where(l => l.name == label).Select(l => l.text).ToArray();
	}

	/// <summary>
	/// Find asserts that the label is shown, so a hidden result screen fails the test instead of
	/// giving null.
	/// </summary>
	static string Shown(string label) { return Find(label).GetComponent<UILabel>().text; }

	[Fact]
	public void A_level_started_from_the_menu_comes_up_with_its_doors_belts_flight_panel_goal_and_music()
	{
		StartLevel("Sylt", 1);
		Assert.True(Level.IsCreated);
		Assert.False(Find("entry").GetComponent<Door>().Exit);
		Assert.True(Find("exit").GetComponent<Door>().Exit);
		// Two belts, because LevelScene builds Belts of them; each name is the scene name and the
		// belt number.
		Assert.Equal(new[] { "sylt_1", "sylt_2" }, Level.Luggage.Belts.Select(b => b.Name));
		Assert.All(Level.Luggage.Belts, b => Assert.Equal(2f, b.Speed));
		Assert.Equal(Level.Flights.GetAllFlights().Select(f => f.Code), Rows("Code"));
		Assert.All(Rows("Code"), code => Assert.Matches("^[A-Z]{2}[0-9]{4}$", code));
		Assert.Equal(new[] { "Hamburg", "Berlin" }, Rows("From"));
		Assert.Equal(new[] { "2", "2" }, Rows("Passengers"));
		Assert.Equal(LevelProgressManager.GoalType.PERSONS_IMPATIENT, Goal.Type);
		Assert.Equal(3, Goal.ShouldNumber);
		Assert.True(Music.isPlaying);
		Assert.Equal("sylt", Music.clip.name);
		Assert.True(Find("Anchor").activeInHierarchy);
		// Build made FullClose under the camera, so a null here means the game removed it or hid
		// it on start.
		Assert.Null(GameObject.Find("/CamPivot/Main Camera/FullClose"));
	}

	[Fact]
	public void Flights_land_after_a_second_as_many_as_there_are_belts_each_with_its_bags_and_passengers_and_the_next_when_one_ends()
	{
		StartLevel("Sylt", 1);
		// Lets both flights land, past the one-second delay, one on each belt.
		Play(1.5f);
		Assert.Equal(new[] { "sylt_1", "sylt_2" }, Level.Flights.GetAllFlights().Select(f => f.AssignedBelt.Name));

		// Belts is read only when Build runs at scene load, so setting it after Restart still
		// gives this run one belt.
		Restart();
		LevelScene.Belts = 1;
		StartLevel("Sylt", 1);
		Belt belt = Level.Luggage.Belts.Single();
		// No flight lands before the first second.
		Assert.Empty(Level.Flights.GetActiveFlights());
		Play(1f);
		Flight first = Level.Flights.GetAllFlights()[0];
		Assert.Equal(new[] { "flight_1" }, Level.Flights.GetActiveFlights());
		Assert.Same(belt, first.AssignedBelt);
		Assert.Equal("1", Rows("Belt")[0]);

		Play(() => Passengers().Count == 1);
		Player passenger = Passengers()[0];
		Assert.Same(first, passenger.MyFlight);
		// The first passenger appears at the Start marker, (0, 2, -7).
		Assert.True(Vector3.Distance(passenger.transform.position, Find("Level/Worldmarkers/Start").transform.position) < 0.5f);
		Assert.Single(passenger.Wanted);

		// After the belt's delay of 2 s the bags come out one at a time, 2.5 s apart at belt speed 2.
		Assert.Empty(Bags());
		Play(() => Bags().Length == 1);
		float firstBag = Time.time;
		Play(() => Bags().Length == 2);
		Assert.InRange(Time.time - firstBag, 2.4f, 2.6f);
		Assert.All(Bags(), b => Assert.Equal("sylt_1(Clone)", b.name));
		Assert.All(Bags(), b => Assert.Same(belt, b.AttachedBelt));
		Play(() => Passengers().Count == 2);
		// Each passenger wants one of the bags on the belt; sorting both sides by id ignores the
		// order they came in.
		Assert.Equal(Passengers().Select(p => p.Wanted[0]).OrderBy(l => l.id), Bags().Select(b => b.Attached).OrderBy(l => l.id));
		// Five seconds later the flight is still active, because its passengers have not been
		// served.
		Play(5f);
		Assert.Equal(new[] { "flight_1" }, Level.Flights.GetActiveFlights());

		// Once every passenger is served, the flight is dropped and its belt is free; the next
		// flight lands about a second later.
		foreach (Player p in Passengers()) Serve(p);
		Assert.DoesNotContain(first, Level.Flights.GetAllFlights());
		Play(1.1f);
		Assert.Equal(new[] { "Berlin" }, Rows("From"));
		Assert.Equal(new[] { "flight_2" }, Level.Flights.GetActiveFlights());
		Assert.Same(belt, Level.Flights.GetAllFlights()[0].AssignedBelt);
	}

	[Fact]
	public void A_tapped_passenger_shows_its_bag_walks_to_the_tapped_target_takes_its_bag_and_leaves_adding_its_score()
	{
		StartLevel("Sylt", 1);
		Player p = FirstIn();
		FlightLuggage wanted = p.Wanted[0];
		// Rows lists flights in the order of GetAllFlights, so this index picks the passenger's
		// row.
		int row = Level.Flights.GetAllFlights().IndexOf(p.MyFlight);
		Tap(p);
		Assert.True(p.IsSelected);
		// The first icon is the lowercased bag type, a dot and the colour index plus one; the
		// other two slots are empty.
		Assert.Equal(new[] { wanted.Type.ToString().ToLower() + "." + (wanted.ColorIndex + 1), "empty", "empty" }, Menu.m_icons.Select(i => i.spriteName));

		Target target = TargetOf(p);
		Tap(target);
		// The marker is hidden while the target is held, and comes back once the bag is taken.
		Assert.Null(GameObject.Find(target.name + "/targetMarker"));
		float away = Vector3.Distance(p.transform.position, target.Center);
		Play(1f);
		// In one second the passenger must get more than a unit closer to the target.
		Assert.True(Vector3.Distance(p.transform.position, target.Center) < away - 1f);

		Luggage bag = null;
		Play(() => (bag = Bags().FirstOrDefault(b => b.Attached == wanted)) != null);
		Play(() => p.IsCarryingBag);
		// The bag hangs from the right-hand transform that LevelScene gave each model.
		Assert.Same(p.m_righthand, bag.transform.parent);
		Assert.True(p.IsLeaving);
		Assert.All(Menu.m_icons, i => Assert.Equal("empty", i.spriteName));
		Assert.NotNull(GameObject.Find(target.name + "/targetMarker"));
		int score = p.Score;
		Assert.InRange(score, 80, 100);
		// The row still counts 2 while the passenger is in the hall; it drops to 1 only after the
		// passenger leaves.
		Assert.Equal("2", Rows("Passengers")[row]);

		Play(() => p == null);
		// Two more seconds let the score label count up to the score.
		Play(2f);
		Assert.Equal(score, GlobalManager.GetGameProgress.Score);
		Assert.Equal(score.ToString(), Menu.ScoreLabel.text);
		Assert.Equal("1", Rows("Passengers")[row]);
	}

	[Fact]
	public void A_passenger_left_waiting_runs_out_of_patience_after_100_seconds_counts_as_impatient_and_scores_nothing()
	{
		// Under this seed no one comes to stand on his spot and hide him.
		UnityEngine.Random.seed = 3;
		StartLevel("Sylt", 1);
		Player p = FirstIn();
		float entered = Time.time;
		// For this goal, HaveNumber counts passengers who ran out of patience.
		Play(() => Goal.HaveNumber == 1);
		Assert.InRange(Time.time - entered, 99f, 101f);
		// Serving the passenger afterwards still earns nothing.
		Serve(p);
		Assert.Equal(0, GlobalManager.GetGameProgress.Score);
		Assert.Equal("0", Menu.ScoreLabel.text);
	}

	[Fact]
	public void A_held_target_ignores_another_passenger_a_second_tap_lets_a_passenger_go_and_a_leaving_one_is_not_selected()
	{
		StartLevel("Sylt", 1);
		Play(() => Passengers().Count(x => x.HasReachedEntry) == 2);
		Player first = Passengers()[0], second = Passengers()[1];
		Target target = TargetOf(first);
		Tap(first);
		Tap(target);
		// Tapping a second passenger moves the selection away from the first.
		Tap(second);
		Assert.False(first.IsSelected);
		Assert.True(second.IsSelected);
		Play(() => !second.IsMoving);
		Vector3 waiting = second.transform.position;
		// The target is held by the first passenger, so a tap on it leaves the second standing
		// where it waits.
		Tap(target);
		Play(1f);
		Assert.Equal(waiting, second.transform.position);

		// A second tap on the selected passenger deselects it and empties the icons.
		Tap(second);
		Assert.False(second.IsSelected);
		Assert.Equal("empty", Menu.m_icons[0].spriteName);
		Play(() => first.IsLeaving);
		// A passenger who is already leaving cannot be selected.
		Tap(first);
		Assert.False(first.IsSelected);
		Assert.Equal("empty", Menu.m_icons[0].spriteName);
	}

	[Fact]
	public void As_many_impatient_passengers_as_the_goal_or_more_lose_grey_all_airplanes_and_pause_the_level_and_fewer_win_and_open_the_next_level()
	{
		StartLevel("Sylt", 1);
		// Waiting until four passengers are impatient, against a goal of 3, makes the level lost.
		Play(() => Goal.HaveNumber == 4);
		PlayLevel();
		Assert.NotNull(Find("Lost"));
		Assert.Null(GameObject.Find("Won"));
		// The label reads the count reached, a slash and the goal.
		Assert.Equal("4/3", Shown("Impatient"));
		Assert.All(Menu.m_airplanes, plane => Assert.Equal("airplane-greyed", plane.spriteName));
		Assert.True(Level.IsPaused);
		Player waiting = Passengers()[0];
		Vector3 at = waiting.transform.position;
		// While the level is paused, passengers do not move.
		Play(2f);
		Assert.Equal(at, waiting.transform.position);
		// level_0_0 is not set after a loss; the later tests set it to open Sylt's second level.
		Assert.Equal(0, PlayerPrefs.GetInt("level_0_0", 0));

		Restart();
		StartLevel("Sylt", 1);
		PlayLevel();
		Assert.NotNull(Find("Won"));
		Assert.Null(GameObject.Find("Lost"));
		Assert.Null(GameObject.Find("Anchor"));
		Assert.Equal(new[] { GlobalManager.GetGameProgress.Score.ToString(), "4", "2", "0/3" }, new[] { "Points", "Passengers", "Flights", "Impatient" }.Select(Shown));
		Assert.Equal(1, PlayerPrefs.GetInt("level_0_0", 0));

		// After Restart only PlayerPrefs remain, and that is where the saved win opens level 2:
		// its button is opaque and has a collider, so it can be tapped.
		Restart();
		OpenAirport("Sylt");
		UIButtonAirport second = Find("LevelSelectionGrid").GetComponentsInChildren<UIButtonAirport>().First(b => b.Id == 2);
		Assert.Equal(1f, second.GetComponentsInChildren<UISprite>()[1].alpha);
		Assert.NotNull(second.collider);
	}

	[Fact]
	public void A_score_above_the_goal_wins_and_one_not_above_it_loses_and_pauses_the_level_counting_no_impatient_passenger_into_it()
	{
		// Opens Sylt's second level, as a win of the first would.
		PlayerPrefs.SetInt("level_0_0", 1);
		StartLevel("Sylt", 2);
		Assert.Equal(LevelProgressManager.GoalType.MINIMUM_SCORE, Goal.Type);
		PlayLevel();
		int score = GlobalManager.GetGameProgress.Score;
		Assert.True(score > 150);
		Assert.NotNull(Find("Won"));
		// For a score goal, the Impatient label shows the score, a slash and the goal.
		Assert.Equal(new[] { score.ToString(), "6", "2", score + "/150" }, new[] { "Points", "Passengers", "Flights", "Impatient" }.Select(Shown));

		// Left waiting until every passenger lost patience, no one scores.
		Restart();
		StartLevel("Sylt", 2);
		// 150 s is past the 100 s of patience, so every passenger who came has run out by the time
		// serving begins.
		Play(150f);
		PlayLevel();
		Assert.NotNull(Find("Lost"));
		Assert.Equal("0", Shown("Points"));
		Assert.Equal("0/150", Shown("Impatient"));
		Assert.True(Level.IsPaused);
	}

	[Fact]
	public void Next_saves_the_total_score_and_loads_the_airports_next_level_from_zero()
	{
		StartLevel("Sylt", 1);
		PlayLevel();
		int points = GlobalManager.GetGameProgress.Score;
		Press("NextLevel");
		WaitForLevel();
		// NextLevel adds the level's points to the saved total before loading.
		Assert.Equal(points, PlayerPrefs.GetInt("totalscore", 0));
		Assert.Equal(("10001958", (long)points), Gree.Score.ReportedScores.Last());
		// CurrentLevel counts from 0, so 1 is Sylt's second level.
		Assert.Equal(1, GlobalManager.GetSavemanager.CurrentLevel);
		Assert.Equal(new[] { "Munich", "Frankfurt" }, Rows("From"));
		Assert.Equal(LevelProgressManager.GoalType.MINIMUM_SCORE, Goal.Type);
		Assert.Equal(0, GlobalManager.GetGameProgress.Score);
		Assert.Equal("0", Menu.ScoreLabel.text);
	}

	[Fact]
	public void The_score_label_counts_up_to_each_new_score_and_stops_on_it()
	{
		StartLevel("Sylt", 1);
		// After each serve, 1.5 s is enough for the label to reach the new score.
		PlayLevel(() =>
		{
			Play(1.5f);
			Assert.Equal(GlobalManager.GetGameProgress.Score.ToString(), Menu.ScoreLabel.text);
		});
	}

	[Fact]
	public void A_level_with_belt_speed_15_runs_its_belts_at_2_5()
	{
		// Sets the saved flag these tests set before starting Phi Phi Island, so that its level
		// can be tapped.
		PlayerPrefs.SetInt("level_2_0", 1);
		StartLevel("Phi Phi Island", 1);
		// These belts run at 2.5, where Sylt's first level runs them at 2.
		Assert.All(Level.Luggage.Belts, b => Assert.Equal(2.5f, b.Speed));
	}

	/// <summary>
	/// Tells each bag's model of the other's collider, the first bag first; which bag stops depends
	/// on this order.
	/// </summary>
	static void Touch(Luggage first, Luggage second, string message = "OnTriggerEnter")
	{
		first.GetComponentInChildren<LuggageModel>().gameObject.SendMessage(message, second.GetComponentInChildren<LuggageModel>().collider);
		second.GetComponentInChildren<LuggageModel>().gameObject.SendMessage(message, first.GetComponentInChildren<LuggageModel>().collider);
	}

	[Fact]
	public void Of_two_bags_that_touch_on_a_belt_the_first_told_stops_until_they_part_and_the_other_stops_at_its_own_next_touch()
	{
		PlayerPrefs.SetInt("level_3_0", 1);
		StartLevel("Maastricht Aachen", 1);
		Luggage[] bags = null;
		// Waits until one belt carries three bags, ordered along it by Index.
		Play(() => (bags = Bags().GroupBy(b => b.AttachedBelt).Select(g => g.OrderBy(b => b.Index).ToArray()).FirstOrDefault(g => g.Length == 3)) != null);
		float speed = bags[0].AttachedBelt.animation["move"].speed;
		// The bag told first stops and the other keeps the belt's speed.
		Touch(bags[2], bags[1]);
		Assert.Equal((0f, speed), (bags[2].m_anim["move"].speed, bags[1].m_anim["move"].speed));
		// Parting gives both bags the belt's speed again.
		Touch(bags[2], bags[1], "OnTriggerExit");
		Assert.Equal((speed, speed), (bags[2].m_anim["move"].speed, bags[1].m_anim["move"].speed));
		// The middle bag stops now, at its own next touch.
		Touch(bags[1], bags[0]);
		Assert.Equal((0f, speed), (bags[1].m_anim["move"].speed, bags[0].m_anim["move"].speed));
	}

	static void WaitForMenu()
	{
		// Waits until the menu scene is loaded and its manager initialized, then one frame more so
		// that it shows.
		Play(() => Application.loadedLevelName == "menu" && GlobalManager.GetMenu != null && GlobalManager.GetMenu.m_initialized);
		Play(0.1f);
	}

	[Fact]
	public void The_loading_screen_is_hidden_once_the_level_is_up_and_again_back_at_the_menu()
	{
		StartLevel("Sylt", 1);
		Assert.Null(GameObject.Find("LoadingScreen"));
		Press("BackToMenu");
		WaitForMenu();
		Assert.Null(GameObject.Find("LoadingScreen"));
	}

	[Fact]
	public void A_level_started_from_the_menu_after_another_was_left_starts_from_zero_points()
	{
		StartLevel("Sylt", 1);
		Serve(FirstIn());
		Assert.True(GlobalManager.GetGameProgress.Score > 0);
		Press("BackToMenu");
		WaitForMenu();
		TapAirport("Sylt");
		TapLevel(1);
		Assert.Equal(0, GlobalManager.GetGameProgress.Score);
	}

	[Fact]
	public void Next_after_an_airports_last_level_grants_its_achievement_and_goes_back_to_the_menu_noticing_the_next_airport()
	{
		PlayerPrefs.SetInt("level_2_0", 1);
		Gree.Achievement.RegisteredIds.AddRange(new[] { "10004341", "10004342" });
		StartLevel("Phi Phi Island", 1);
		Assert.Equal("phiphi", Music.clip.name);
		PlayLevel();
		Press("NextLevel");
		WaitForMenu();
		// Only the id for this airport is reported.
		Assert.Equal(new[] { "10004341" }, Gree.Achievement.ReportedProgress.Select(a => a.id));
		// The notice names the airport that comes next.
		Assert.Equal("Maastricht Aachen", GlobalManager.GetSavemanager.CurrentNotice);
		Assert.True(Find("AirportMenu/Notice(Clone)").activeInHierarchy);

		Restart();
		Gree.Achievement.RegisteredIds.AddRange(new[] { "10004341", "10004342" });
		StartLevel("Maastricht Aachen", 1);
		PlayLevel();
		Press("NextLevel");
		WaitForMenu();
		Assert.Equal(new[] { "10004342" }, Gree.Achievement.ReportedProgress.Select(a => a.id));
		// After Maastricht there is no notice, and the main menu shows.
		Assert.Null(GlobalManager.GetSavemanager.CurrentNotice);
		Assert.True(Find("MainMenu").activeInHierarchy);
	}

	[Fact]
	public void Restart_begins_the_level_again_from_zero_and_yes_on_the_cancel_popup_goes_back_to_the_menu_keeping_the_managers()
	{
		StartLevel("Sylt", 1);
		GlobalManager manager = GlobalManager.GetInstance;
		SaveManager save = GlobalManager.GetSavemanager;
		Player p = null;
		Play(() => (p = Passengers().FirstOrDefault()) != null);
		Serve(p);
		int earned = GlobalManager.GetGameProgress.Score;
		Assert.True(earned > 0);
		Press("PauseGame");
		Assert.True(Level.IsPaused);
		Assert.True(Find("PausePopup").activeInHierarchy);
		// Restart reloads the level from zero, and the flight panel gets its first flights again.
		Press("RestartLevel");
		WaitForLevel();
		Assert.False(Level.IsPaused);
		Assert.Equal(0, GlobalManager.GetGameProgress.Score);
		Assert.Equal("0", Menu.ScoreLabel.text);
		Assert.Equal(new[] { "Hamburg", "Berlin" }, Rows("From"));
		Assert.Equal(new[] { "2", "2" }, Rows("Passengers"));

		Press("PauseGame");
		Press("ShowCancelPopup");
		Assert.True(Find("CancelPopup").activeInHierarchy);
		Press("CancelYes");
		WaitForMenu();
		Assert.True(Find("MainMenu").activeInHierarchy);
		// Going back to the menu keeps the same global and save managers.
		Assert.Same(manager, GlobalManager.GetInstance);
		Assert.Same(save, GlobalManager.GetSavemanager);
		// Cancelling still saves the points earned.
		Assert.Equal(earned, PlayerPrefs.GetInt("totalscore", 0));
		Assert.Equal(("10001958", (long)earned), Gree.Score.ReportedScores.Last());
	}

	[Fact]
	public void Counters_count_as_the_level_plays_the_tenth_granny_earns_10_Granny_and_the_next_start_counts_on_from_what_was_saved()
	{
		PlayerPrefs.SetInt("level_0_0", 1);
		// The saved counters start at 9 grannies and 4 bags, so this run passes 10 of each.
		PlayerPrefs.SetInt("m_grannycounter", 9);
		PlayerPrefs.SetInt("m_luggagecounter", 4);
		Gree.Achievement.RegisteredIds.AddRange(new[] { "10004349", "10004343", "10004367", "10004358" });
		StartLevel("Sylt", 2);
		PlayLevel();
		// Two of the four registered ids are reported in this run.
		Assert.Equal(new[] { "10004349", "10004367" }, Gree.Achievement.ReportedProgress.Select(a => a.id).OrderBy(id => id));
		string[] counters = { "m_grannycounter", "m_holidaycounter", "m_commutercounter", "m_luggagecounter" };
		Assert.Equal(new[] { 11, 2, 2, 10 }, counters.Select(k => PlayerPrefs.GetInt(k, 0)));
		int total = GlobalManager.GetGameProgress.Score;
		Press("BackToMenu");
		WaitForMenu();
		Assert.Equal(("10001958", (long)total), Gree.Score.ReportedScores.Last());

		Restart();
		StartLevel("Sylt", 1);
		PlayLevel();
		// The second run counts on from the saved values, and reports no achievement again.
		Assert.Equal(new[] { 11, 4, 4, 14 }, counters.Select(k => PlayerPrefs.GetInt(k, 0)));
		Assert.Empty(Gree.Achievement.ReportedProgress);
	}

	[Fact]
	public void The_granny_versus_passenger_tutorial_shows_when_a_granny_comes_in_on_Sylts_second_level_and_not_on_its_third()
	{
		PlayerPrefs.SetInt("level_0_0", 1);
		PlayerPrefs.SetInt("level_0_1", 1);
		// Only this tutorial is marked unseen; every other one counts as seen.
		StartLevel("Sylt", 2, TutorialType.TUT_GRANNY_VS_PASSENGER);
		Play(() => Passengers().Any(p => p.Type == Player.PlayerType.GRANNY && p.HasReachedEntry));
		// The tutorial shows 5 s after the granny comes in, and pauses the level.
		Play(5.1f);
		Assert.True(Find("Tutorial").activeInHierarchy);
		Assert.Equal("A granny likes to chat. Bring her to a waiting passenger to keep him patient.", Menu.m_lbltutorial.text);
		Assert.True(Level.IsPaused);

		Restart();
		StartLevel("Sylt", 3, TutorialType.TUT_GRANNY_VS_PASSENGER);
		Play(() => Passengers().Any(p => p.Type == Player.PlayerType.GRANNY && p.HasReachedEntry));
		Play(5.1f);
		// On Sylt's third level the same unseen tutorial does not show.
		Assert.Null(GameObject.Find("Tutorial"));
		Assert.False(Level.IsPaused);
	}
}
