/*
 * Drives the menu scene the way a player would: each test boots it, shows a panel, then taps
 * buttons or sends handler messages by name and asserts on labels, sprite alphas, colliders and
 * which objects are active. Small helpers read a grid's buttons, its label texts, the airport
 * grid's lock alphas and every audio source volume under the global manager. Several tests call
 * Restart and boot again, so PlayerPrefs written earlier, such as finished levels, sound options
 * and unlocked airports, are checked as they shape the next start. Popups are checked and
 * dismissed through one helper that expects a label at child 0 and an OK button at child 1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu's jobs, each run from the player's taps, slider moves and button messages on the menu scene.</summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Every handler message goes to the BusyBagMenu object, so a name sent here must match a
	/// method on one of its components; SendMessage with its default option logs an error when no
	/// component receives it.
	/// </summary>
	static void Send(string message) { Find("BusyBagMenu").SendMessage(message); }

	static void Tap(Component button) { button.gameObject.SendMessage("OnClick"); }

	static UIButtonAirport[] Buttons(string grid) { return Find(grid).GetComponentsInChildren<UIButtonAirport>(); }

	static string[] Labels(string grid) { return Find(grid).GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray(); }

	/// <summary>
	/// Reads one alpha per UISprite under the airport grid, in hierarchy order: 0 means the airport
	/// is open and 1 that its lock shows. The five-value assertions hold only while each airport
	/// button carries a single sprite.
	/// </summary>
	static float[] Locks() { return Find("AirportGrid").GetComponentsInChildren<UISprite>().Select(s => s.alpha).ToArray(); }

	/// <summary>
	/// Inactive sources are included, so each source keeps its array position whether or not its
	/// object is active; the assertions compare volumes by index.
	/// </summary>
	static float[] Volumes() { return Find("GlobalManager").GetComponentsInChildren<AudioSource>(true).Select(s => s.volume).ToArray(); }

	/// <summary>The popup shows the text with its OK button; a tap on OK closes it.</summary>
	static void AnswerPopup(string text)
	{
		Transform popup = Find("Popup").transform;
		Assert.Equal(text, popup.GetChild(0).GetComponent<UILabel>().text);
		Assert.True(popup.GetChild(1).gameObject.activeInHierarchy);
		popup.gameObject.SendMessage("OnClick");
		// GameObject.Find returns only active objects, so null here means the OK tap hid or
		// destroyed the popup.
		Assert.Null(GameObject.Find("Popup"));
	}

	static readonly string[] FiveAirports = { "Sylt", "Savonlinna", "Princess Juliana", "Phi Phi Island", "Maastricht Aachen" };

	[Fact]
	public void The_airport_grid_lists_the_available_airports_each_locked_until_the_one_before_is_finished()
	{
		BootMenu();
		Show("AirportMenu");
		Assert.Equal(FiveAirports, Labels("AirportGrid"));
		// Only Sylt starts open; each later airport shows its lock at alpha 1 until the one before
		// it is finished.
		Assert.Equal(new[] { 0f, 1f, 1f, 1f, 1f }, Locks());
		// Tapping the locked Savonlinna button must do nothing: the airport menu stays up and no
		// level menu appears.
		Tap(Buttons("AirportGrid")[1]);
		Assert.True(Find("AirportMenu").activeInHierarchy);
		Assert.Null(GameObject.Find("LevelMenu"));
		Show("ShopMenu");
		Assert.Equal(new[] { "Cologne Bonn" }, Labels("ShopGrid"));

		// Marking level_0_2 finished opens the second airport on the next boot, so the second lock
		// alpha goes from 1 to 0.
		PlayerPrefs.SetInt("level_0_2", 1);
		Restart();
		BootMenu();
		Show("AirportMenu");
		Assert.Equal(new[] { 0f, 0f, 1f, 1f, 1f }, Locks());
	}

	[Fact]
	public void Tapping_Sylt_shows_its_level_menu_with_open_finished_and_dimmed_levels_and_going_back_empties_it()
	{
		// Only the first Sylt level is saved as finished, which gives the three distinct level
		// states checked below.
		PlayerPrefs.SetInt("level_0_0", 1);
		BootMenu();
		Show("AirportMenu");
		Tap(Buttons("AirportGrid")[0]);
		Engine.Tick();
		Assert.Null(GameObject.Find("AirportMenu"));
		Assert.Equal(new[] { "Sylt", "Germany", "GWT", "54.91 N, 8.34 E", "A small island airport in the North Sea. Holiday makers and commuters arrive here." },
			new[] { "AirportName", "AirportLand", "AirportIATA", "AirportCoords", "AirportInfo" }.Select(n => Find(n).GetComponent<UILabel>().text));
		Assert.Equal("airport_1", Find("AirportImage").GetComponent<UISprite>().spriteName);
		// Per level: the finished mark's alpha, the picture's alpha, whether it can be tapped.
		Assert.Equal(new[] { (1f, 1f, true), (0f, 1f, true), (0f, 0.4f, false) }, Buttons("LevelSelectionGrid").Select(b =>
		{
			// With only level_0_0 saved: level 1 gives (1, 1, true), level 2 is open but
			// unfinished (0, 1, true), and level 3 is dimmed to 0.4 and has no collider, so it
			// cannot take taps.
			UISprite[] sprites = b.GetComponentsInChildren<UISprite>();
			return (sprites[0].alpha, sprites[1].alpha, b.collider != null);
		}));

		// After going back and one tick, the level grid must have no children left.
		Send("SwitchToAirport");
		Engine.Tick();
		Assert.Equal(0, Find("LevelSelectionGrid").transform.GetChildCount());
	}

	[Fact]
	public void Tapping_an_open_level_shows_the_loading_screen_and_goes_through_load_to_the_levels_scene()
	{
		// Registers an empty scene named sylt, so the asynchronous load started by the level tap
		// has a target to finish on.
		Engine.AddScene("sylt", () => { });
		BootMenu();
		GlobalManager manager = GlobalManager.GetInstance;
		Show("AirportMenu");
		Tap(Buttons("AirportGrid")[0]);
		Tap(Buttons("LevelSelectionGrid")[0]);
		Assert.Null(GameObject.Find("LevelMenu"));
		Assert.True(Find("LoadingScreen").activeInHierarchy);
		// Once sylt is loaded, the manager must be the same instance and still the object
		// GameObject.Find returns for the GlobalManager name.
		TickUntil(() => Application.loadedLevelName == "sylt");
		Assert.Same(manager, GlobalManager.GetInstance);
		Assert.Same(manager.gameObject, GameObject.Find("GlobalManager"));
	}

	[Fact]
	public void Sound_options_change_the_volumes_at_once_and_once_saved_the_next_start_begins_with_them()
	{
		BootMenu();
		Show("OptionScreen");
		GameObject menu = Find("BusyBagMenu");
		// Music at 0 and SFX at 0.5 take effect before anything is saved: the music sprite
		// switches to musicOFF at once, and the three volumes become 0, 0.4 and 0.45.
		menu.SendMessage("OnMusicChange", 0f);
		menu.SendMessage("OnSFXChange", 0.5f);
		menu.SendMessage("OnHideMe", false);
		Assert.Equal("musicOFF", Find("MusicSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal(new[] { 0f, 0.4f, 0.45f }, Volumes());
		// Only values saved here outlive Restart; the second boot must rebuild the sliders,
		// checkbox, sprites and volumes from them.
		menu.SendMessage("SaveOptions");

		Restart();
		BootMenu();
		Show("OptionScreen");
		Assert.Equal(new[] { 0f, 0.4f, 0.45f }, Volumes());
		Assert.Equal(new[] { 0f, 0.5f }, new[] { "Slider_music", "Slider_sfx" }.Select(n => Find(n).GetComponent<UISlider>().sliderValue));
		Assert.False(Find("Hideme_Checkbox").GetComponent<UICheckbox>().isChecked);
		Assert.Equal(new[] { "musicOFF", "soundON" }, new[] { "MusicSprite", "SFXSprite" }.Select(n => Find(n).GetComponent<UISprite>().spriteName));
	}

	[Fact]
	public void Buying_Cologne_unpaid_shows_the_error_and_paid_adds_it_to_the_airports()
	{
		BootMenu();
		Show("ShopMenu");
		Tap(Buttons("ShopGrid")[0]);
		AnswerPopup("Error");
		Show("AirportMenu");
		Assert.Equal(FiveAirports, Labels("AirportGrid"));

		// Switches the purchase stub to report payment, so the same tap now reaches the success
		// path.
		IABAndroid.AnswerPaid = true;
		Show("ShopMenu");
		Tap(Buttons("ShopGrid")[0]);
		AnswerPopup("Success");
		Engine.Tick();
		Show("AirportMenu");
		// Cologne Bonn is appended sixth and must open unlocked, at lock index 5.
		Assert.Equal(FiveAirports.Append("Cologne Bonn"), Labels("AirportGrid"));
		Assert.Equal(0f, Locks()[5]);
	}

	[Fact]
	public void Restore_with_nothing_to_restore_shows_the_reason_and_OK_closes_it()
	{
		BootMenu();
		Show("ShopMenu");
		Send("OnRestore");
		AnswerPopup("no purchases to restore");
	}

	[Fact]
	public void A_wrong_code_shows_the_code_error_and_the_shops_code_unlocks_Cologne_for_good()
	{
		BootMenu();
		Show("ShopMenu");
		// The true argument includes inactive inputs, and the same input reference is reused for
		// both codes.
		UIInput code = Find("ShopMenu").GetComponentsInChildren<UIInput>(true)[0];
		code.text = "letmein";
		Send("OnSubmit");
		AnswerPopup("This code is not valid.");
		Engine.Tick();
		Show("AirportMenu");
		Assert.Equal(FiveAirports, Labels("AirportGrid"));

		Show("ShopMenu");
		// The second code is accepted. It leaves the shop open, and as the check after Restart
		// shows, it saves the unlock, so Cologne Bonn is listed on the next boot.
		code.text = "terminal";
		Send("OnSubmit");
		AnswerPopup("Success");
		Engine.Tick();
		Assert.True(Find("ShopMenu").activeInHierarchy);
		Restart();
		BootMenu();
		Show("AirportMenu");
		Assert.Equal(FiveAirports.Append("Cologne Bonn"), Labels("AirportGrid"));
	}

	[Fact]
	public void The_dashboards_open_with_the_app_id_only_when_Gree_sign_in_succeeded()
	{
		// With sign-in made to fail, neither dashboard message may launch anything.
		Gree.Authorizer.FailLogin = true;
		BootMenu();
		Send("OpenAchievements");
		Send("OpenHighscore");
		Assert.Empty(Gree.Dashboard.Launched);

		Restart();
		BootMenu();
		Send("OpenAchievements");
		Send("OpenHighscore");
		// On the second boot sign-in must succeed, and each message then launches one dashboard,
		// in call order, whose parameters carry the app_id.
		Assert.Equal(new[] { "GREE_DEBUG_APP_ID", "GREE_DEBUG_APP_ID" }, Gree.Dashboard.Launched.Select(a => (string)a["app_id"]));
	}

	[Fact]
	public void Back_at_the_menu_after_a_finished_airport_it_opens_on_the_airport_menu_with_the_notice()
	{
		BootMenu();
		// The notice set before the reload makes the menu open on the airport panel rather than
		// the main menu, with a Notice clone under it.
		GlobalManager.GetSavemanager.CurrentNotice = "Savonlinna";
		GlobalManager.SceneToLoad = "menu";
		Application.LoadLevelAsync("load");
		// Waits until the reloaded menu has hidden MainMenu; GameObject.Find ignores inactive
		// objects, so null marks the panel switch.
		TickUntil(() => Application.loadedLevelName == "menu" && GameObject.Find("MainMenu") == null);
		Assert.True(Find("AirportMenu").activeInHierarchy);
		Assert.True(Find("AirportMenu/Notice(Clone)").activeInHierarchy);
	}

	[Fact]
	public void The_Berlin_popup_opens_and_closes_and_the_Game_Center_popup_hides()
	{
		BootMenu();
		Send("OpenBerlinPopup");
		Assert.True(Find("BerlinPopup").activeInHierarchy);
		Send("CloseBerlinPopup");
		Assert.Null(GameObject.Find("BerlinPopup"));
		// The Game Center popup is only shown and hidden here, each by its own message.
		Send("ShowGCPopup");
		Assert.True(Find("GCPopup").activeInHierarchy);
		Send("HideGCPopup");
		Assert.Null(GameObject.Find("GCPopup"));
	}
}
