using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static MenuScene;

/// <summary>
/// The host's part of the level scenes, one a scene name of the level data, each built the same way: the objects
/// the level scripts find by name, with only the components they get, and the level's prefabs. Art is blank.
/// Extras adds a scene's own extras once its level objects stand.
/// </summary>
public static class LevelScene
{
	public static readonly string[] Scenes = { "sylt", "savonlinna", "juliana", "phiphi", "maastricht", "cologne" };

	/// <summary>Belts in each level scene (at most 3, the number of locators a scene has).</summary>
	public static int Belts = 2;

	/// <summary>Adds a scene's extras: called with its name once its level objects stand, before the level starts.</summary>
	public static Action<string> Extras;

	public static void Register()
	{
		foreach (string name in new[] { "Ingame", "Ingame_HDA", "Icons", "Icons_HDA" })
			Prefab("Textures_Fonts/" + name).AddComponent<UIAtlas>();
		foreach (string clip in new[] { "sylt", "juliana", "phiphi", "cologne", "cologne2" })
			Engine.RegisterAsset("Music/" + clip, new AudioClip());
		foreach (TutorialType t in Enum.GetValues(typeof(TutorialType)))
			Prefab("Prefabs/Tutorial/" + t.ToString().ToLower());
		foreach (string disc in new[] { "", "_blue", "_red", "_green" })
			Prefab("Prefabs/Models/Selection/selectionDisc" + disc).AddComponent<AnimatedSelector>();
		foreach (string model in new[] { "granny", "pilot", "business", "normal", "holiday", "stewardess", "diver", "diva",
			"highSocietyDude", "carnival_1_m", "carnival_2_m", "carnival_1_f", "carnival_2_f" })
		{
			GameObject m = Prefab("Prefabs/Models/" + model);
			m.AddComponent<Animator>();
			PlayerModel hands = m.AddComponent<PlayerModel>();
			hands.m_righthand = Add(m, "RightHand").transform;
			hands.m_lefthand = Add(m, "LeftHand").transform;
		}
		foreach (string model in new[] { "backpack", "hardcase", "sportsbag", "trolly", "champagneBottle", "coral" })
		{
			GameObject m = Prefab("Prefabs/Luggage/Models/" + model);
			m.tag = "Luggage";
			m.AddComponent<Renderer>();
			m.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
			m.AddComponent<LuggageModel>().m_main = new[] { new Texture(), new Texture(), new Texture() };
		}
		foreach (string scene in Scenes)
		{
			for (int n = 1; n <= 3; n++)
			{
				GameObject locator = Prefab("Prefabs/Luggage/Locators/" + scene + "_" + n);
				Luggage bag = locator.AddComponent<Luggage>();
				bag.m_anim = Clip(locator);
				bag.m_locator = Add(locator, "Locator");
			}
			string name = scene;
			Engine.AddScene(scene, () => Build(name));
		}
		GameObject info = Prefab("Prefabs/Menu/FlightInfo");
		FlightInfo row = info.AddComponent<FlightInfo>();
		row.m_code = Add<UILabel>(info, "Code");
		row.m_from = Add<UILabel>(info, "From");
		row.m_passengers = Add<UILabel>(info, "Passengers");
		row.m_belt = Add<UILabel>(info, "Belt");
		LevelMenu();
	}

	static Animation Clip(GameObject go)
	{
		Animation anim = go.AddComponent<Animation>();
		anim["move"].speed = 1f;
		return anim;
	}

	static GameObject At(GameObject parent, string name, float x, float z)
	{
		GameObject go = Add(parent, name);
		go.transform.position = new Vector3(x, 0f, z);
		return go;
	}

	static GameObject Hidden(GameObject parent, string name)
	{
		GameObject go = Add(parent, name);
		go.SetActive(false);
		return go;
	}

	// The in-level menu: score, bag icons, flight panel, buttons, tutorial panel and result screen.
	static void LevelMenu()
	{
		GameObject root = Prefab("Prefabs/Menu/LevelMenu");
		LevelMenuManager menu = root.AddComponent<LevelMenuManager>();
		GameObject anchor = Add(root, "Anchor");
		menu.m_uianchors = new[] { anchor };
		menu.ScoreLabel = Add<UILabel>(anchor, "Score");
		menu.ScoreLabel.text = "0";
		menu.m_icons = new[] { Add<UISprite>(anchor, "Icon1"), Add<UISprite>(anchor, "Icon2"), Add<UISprite>(anchor, "Icon3") };
		menu.m_duty = Add<UISprite>(anchor, "Duty");
		menu.m_mutesprite = Add<UISprite>(anchor, "Mute");
		menu.m_flightinfo = Add<UIGrid>(anchor, "FlightInfo");
		menu.m_flightInfoAnimation = Clip(menu.m_flightinfo.gameObject);
		menu.m_flightinfobutton = Add<UISprite>(anchor, "FlightInfoButton");
		menu.m_speedupbutton = Add<UISprite>(Add(anchor, "Speedup"), "Sprite");
		menu.m_dollaranchor = Add(anchor, "Dollars");
		menu.m_dollaranchor.transform.localPosition = new Vector3(-480f, 320f, 0f);
		menu.m_repair = Add(anchor, "Repair");
		menu.m_cop = Add(anchor, "Cop");
		foreach (GameObject button in new[] { menu.m_repair, menu.m_cop })
		{
			button.layer = 5;
			button.AddComponent<BoxCollider>();
			Add<UISprite>(button, "Background");
			button.SetActive(false);
		}
		menu.m_repairsprite = menu.m_repair.GetComponentsInChildren<UISprite>(true)[0];
		menu.m_welcomeAnimation = Clip(Add(root, "Welcome"));
		menu.m_flightfinished = Clip(Add(root, "FlightFinished"));
		menu.m_pauseanimation = Clip(Add(root, "PauseMenu"));
		menu.m_pausepopup = Hidden(menu.m_pauseanimation.gameObject, "PausePopup");
		menu.m_cancelpopup = Hidden(menu.m_pauseanimation.gameObject, "CancelPopup");
		menu.m_tutorial = Hidden(root, "Tutorial");
		menu.m_tutorialpanel = Add(menu.m_tutorial, "Panel");
		menu.m_lbltutorial = Add<UILabel>(menu.m_tutorial, "Text");
		menu.m_nexttut = Add(menu.m_tutorial, "Next");
		menu.m_prevtut = Add(menu.m_tutorial, "Previous");
		menu.m_resultscreen = Hidden(root, "Result");
		menu.m_wonscreen = Add(menu.m_resultscreen, "Won");
		menu.m_lostscreen = Add(menu.m_resultscreen, "Lost");
		menu.m_pointscount = Add<UILabel>(menu.m_resultscreen, "Points");
		menu.m_passengerscount = Add<UILabel>(menu.m_resultscreen, "Passengers");
		menu.m_flightcount = Add<UILabel>(menu.m_resultscreen, "Flights");
		menu.m_burnoutcount = Add<UILabel>(menu.m_resultscreen, "Impatient");
		menu.m_airplanes = new[] { Add<UISprite>(menu.m_resultscreen, "Plane1"), Add<UISprite>(menu.m_resultscreen, "Plane2"), Add<UISprite>(menu.m_resultscreen, "Plane3") };
		menu.m_fontreference = ((GameObject)Resources.Load("Textures_Fonts/fonts/White")).GetComponent<UIFont>();
		menu.m_fontreference2 = ((GameObject)Resources.Load("Textures_Fonts/fonts/Black")).GetComponent<UIFont>();
		menu.m_ingamereference = ((GameObject)Resources.Load("Textures_Fonts/Ingame")).GetComponent<UIAtlas>();
		menu.m_iconreference = ((GameObject)Resources.Load("Textures_Fonts/Icons")).GetComponent<UIAtlas>();
	}

	// A passenger reads the level's markers as it is made, so its prefab waits for the level's managers.
	static void PlayerPrefab()
	{
		GameObject player = Prefab("Prefabs/Player");
		player.tag = "Player";
		// The body stands below the walker's point, which is at head height; the model hangs 1.9 below it.
		BoxCollider body = player.AddComponent<BoxCollider>();
		body.center = new Vector3(0f, -1f, 0f);
		body.size = new Vector3(0.6f, 2f, 0.6f);
		player.AddComponent<AIFollow>();
		player.AddComponent<PatienceBar>();
		player.AddComponent<Player>();
	}

	/// <summary>
	/// The ground plan: passengers come in at Start (z -7) through the entry (z -5), wait in front (z -2.5),
	/// take their bags at the targets in front of the belts (z 2.5) and leave through the exit beside the entry.
	/// </summary>
	static void Build(string scene)
	{
		if (Resources.Load("Prefabs/Player") == null) PlayerPrefab();
		GameObject level = Add(null, "Level");
		GameObject markers = Add(level, "Worldmarkers");
		At(markers, "Start", 0f, -7f).transform.position = new Vector3(0f, 2f, -7f);
		At(markers, "Entry", 0f, -5f);
		At(markers, "Exit", 3f, -5f);
		At(markers, "Extra", -6f, 0f);
		Clip(At(null, "entry", 0f, -5f));
		Clip(At(null, "exit", 3f, -5f));
		GameObject waiting = At(null, "WaitingArea", 0f, -2.5f);
		waiting.transform.localScale = new Vector3(0.3f, 1f, 0.3f);

		GameObject belts = Add(level, "Belts");
		belts.AddComponent<Beltspeed>().corrector = 1f;
		GameObject targets = Add(null, "Targetzones");
		for (int n = 1; n <= Belts; n++)
		{
			float x = 5f * n - 2.5f * (Belts + 1);
			GameObject belt = At(belts, "belt_0" + n, x, 4f);
			Clip(belt);
			GameObject light = Add(belt, "RepairLight");
			RepairLight repair = light.AddComponent<RepairLight>();
			Clip(light);
			repair.m_bulb = Add(light, "Bulb");
			repair.m_bulb.AddComponent<Renderer>();
			repair.m_glow = Hidden(light, "Glow");
			repair.m_normal = new Material(null);
			repair.m_jammed = new Material(null);
			At(markers, "Repairpoint_" + scene + "_" + n, x, 3.5f);
			GameObject target = At(targets, "Target_" + n, x, 2.5f);
			target.tag = "Target";
			target.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 2f);
			At(target, "Center", x, 2.5f);
			At(target, "targetMarker", x, 2.5f);
		}

		// The camera looks down at the hall from its pivot; the game turns it 45 degrees about the pivot as it starts.
		GameObject pivot = Add(null, "CamPivot");
		pivot.transform.position = new Vector3(5f, 25f, 0f);
		GameObject cam = Add(pivot, "Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().fieldOfView = 33.4f;
		cam.transform.localPosition = new Vector3(0f, 0f, -20f);
		cam.transform.localRotation = Quaternion.Euler(new Vector3(63f, 0f, 0f));
		Add(cam, "Bottom");
		Add(cam, "FullClose");
		Add(null, "Luggage");
		if (scene == "maastricht") At(null, "violonist", -6f, -4f).AddComponent<Animation>().gameObject.AddComponent<Violonist>();
		Add(null, "LoadingScreen");
		Add<InitLevel>(null, "Init");
		if (Extras != null) Extras(scene);
	}
}

/// <summary>
/// A level test: the menu and level scenes registered, the player's taps raised at the screen where the level
/// camera shows what is tapped, and Unity's trigger messages played as the level runs. Random draws repeat from
/// test to test; under this seed no passenger of the levels played here needs an extra (a bin, a toilet, a drink,
/// the info desk) before it can take its bags.
/// </summary>
public abstract class LevelTest : GameTest
{
	protected LevelTest()
	{
		LevelScene.Register();
		UnityEngine.Random.seed = 2;
	}

	protected override void Restart()
	{
		base.Restart();
		LevelScene.Register();
		UnityEngine.Random.seed = 2;
	}

	protected static LevelManager Level { get { return GlobalManager.GetLevel; } }
	protected static LevelMenuManager Menu { get { return GlobalManager.GetLevel.LevelMenu; } }

	protected static LevelProgressManager.Goal Goal { get { return GlobalManager.GetGameProgress.CurrentGoal; } }

	protected static AudioSource Music { get { return Find("GlobalManager").GetComponentsInChildren<AudioSource>(true)[0]; } }

	/// <summary>The patience shown on a passenger's bar.</summary>
	protected static float Bar(Player p) { return (float)typeof(PatienceBar).GetField("m_progress", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p.GetComponent<PatienceBar>()); }

	/// <summary>Presses a button of the level menu.</summary>
	protected static void Press(string button) { Menu.gameObject.SendMessage(button); }

	/// <summary>Boots the menu, shows the airport menu and taps the airport; the player has seen every tutorial but the given ones.</summary>
	protected static void OpenAirport(string airport, params TutorialType[] unseen)
	{
		foreach (TutorialType t in Enum.GetValues(typeof(TutorialType)))
			PlayerPrefs.SetInt(t.ToString().ToLower(), unseen.Contains(t) ? 0 : 1);
		BootMenu();
		TapAirport(airport);
	}

	/// <summary>Shows the airport menu and taps the airport.</summary>
	protected static void TapAirport(string airport)
	{
		Show("AirportMenu");
		Find("AirportGrid").GetComponentsInChildren<UILabel>().First(l => l.text == airport).transform.parent.gameObject.SendMessage("OnClick");
	}

	/// <summary>Starts a level as the player does from the menu: a tap on the airport, a tap on the level (from 1).</summary>
	protected static void StartLevel(string airport, int level, params TutorialType[] unseen)
	{
		OpenAirport(airport, unseen);
		TapLevel(level);
	}

	/// <summary>Taps the level (from 1) in the airport's level selection, and plays on until it is up.</summary>
	protected static void TapLevel(int level)
	{
		Find("LevelSelectionGrid").GetComponentsInChildren<UIButtonAirport>().First(b => b.Id == level).gameObject.SendMessage("OnClick");
		WaitForLevel();
	}

	/// <summary>Plays on until a level scene is loaded and its level built, and the frame after, when it shows.</summary>
	protected static void WaitForLevel()
	{
		Play(0.1f);
		Play(() => GlobalManager.GetInstance.IsLevelInitialized() && Level.Players != null && Level.LevelMenu != null);
		Play(0.1f);
	}

	/// <summary>The passengers in the level, in the order they came.</summary>
	protected static List<Player> Passengers()
	{
		FieldInfo players = typeof(PlayerManager).GetField("m_players", BindingFlags.NonPublic | BindingFlags.Instance);
		return new List<Player>((List<Player>)players.GetValue(Level.Players) ?? new List<Player>());
	}

	/// <summary>Plays on until a passenger has come in through the entry, and gives the first.</summary>
	protected static Player FirstIn()
	{
		Player p = null;
		Play(() => (p = Passengers().FirstOrDefault(x => x.HasReachedEntry)) != null);
		return p;
	}

	protected static Luggage[] Bags() { return Find("Luggage").GetComponentsInChildren<Luggage>(); }

	protected static Target TargetOf(Player p) { return Find("Targetzones/Target_" + p.MyFlight.AssignedBelt.Name.Split('_')[1]).GetComponent<Target>(); }

	static HashSet<(GameObject, GameObject)> s_inside = new HashSet<(GameObject, GameObject)>();

	/// <summary>
	/// Sends the trigger messages Unity's physics would: a mover coming within a unit of a zone enters it, and
	/// going farther leaves it, which only the zones that listen for it are told.
	/// </summary>
	protected static void Cross(IEnumerable<GameObject> movers, GameObject[] zones, Func<GameObject, bool> hearsExit)
	{
		foreach (GameObject who in movers)
			foreach (GameObject zone in zones)
			{
				Vector3 d = who.transform.position - zone.transform.position;
				bool inside = d.x * d.x + d.z * d.z < 1f;
				if (inside == s_inside.Contains((who, zone))) continue;
				if (inside) s_inside.Add((who, zone));
				else s_inside.Remove((who, zone));
				if (inside) zone.SendMessage("OnTriggerEnter", who.collider);
				else if (hearsExit(zone)) zone.SendMessage("OnTriggerExit", who.collider);
			}
	}

	protected static bool Inside(GameObject who, GameObject zone) { return s_inside.Contains((who, zone)); }

	/// <summary>
	/// Ticks frames until done, sending the trigger messages Unity's physics would: a passenger coming within a
	/// unit of the entry, the exit or a target enters it, and leaves it going farther; the belts run through
	/// their targets, so each bag on a belt stays in the target before it.
	/// </summary>
	protected static void Play(Func<bool> done, float seconds = 240f)
	{
		for (int frame = 0; frame < seconds / Engine.FrameTime && !done(); frame++)
		{
			Engine.Tick();
			if (GlobalManager.GetInstance != null && Level.Players != null && GameObject.Find("Targetzones") != null) Triggers();
		}
		Assert.True(done(), "still waiting after " + seconds + " s");
	}

	static void Triggers()
	{
		GameObject[] zones = new[] { Find("/Level/Worldmarkers/Entry"), Find("Level/Worldmarkers/Exit") }
			.Concat(Find("Targetzones").GetComponentsInChildren<Target>().Select(t => t.gameObject)).ToArray();
		Cross(Passengers().Select(p => p.gameObject), zones, zone => zone.GetComponent<Target>() != null);
		foreach (Luggage bag in Bags())
		{
			GameObject target = GameObject.Find("Targetzones/Target_" + bag.AttachedBelt.Name.Split('_')[1]);
			if (target != null) target.SendMessage("OnTriggerStay", bag.GetComponentInChildren<LuggageModel>().collider);
		}
	}

	protected static void Play(float seconds)
	{
		float end = Time.time + seconds;
		Play(() => Time.time >= end, seconds + 1f);
	}

	protected static Vector2 OnScreen(Vector3 position)
	{
		Vector3 at = Camera.main.WorldToScreenPoint(position);
		return new Vector2(at.x, at.y);
	}

	/// <summary>Whether nothing stands before the object in the level camera's view.</summary>
	protected static bool InSight(Component c)
	{
		RaycastHit hit;
		return Physics.Raycast(Camera.main.ScreenPointToRay(OnScreen(c.transform.position)), out hit, 100f) && hit.collider.transform == c.transform;
	}

	/// <summary>Plays on until the object is in sight, and gives the place on the screen where it shows.</summary>
	static Vector2 Sighted(Component c)
	{
		Play(() => InSight(c));
		return OnScreen(c.transform.position);
	}

	/// <summary>The player's finger taps the object once it is in sight.</summary>
	protected static void Tap(Component c) { FingerGestures.RaiseTap(Sighted(c)); }

	protected static void DoubleTap(Component c) { FingerGestures.RaiseDoubleTap(Sighted(c)); }

	/// <summary>Taps a passenger once it is in, taps the target before its flight's belt, and plays on until it left.</summary>
	protected static void Serve(Player p)
	{
		Play(() => p.HasReachedEntry);
		Tap(p);
		Tap(TargetOf(p));
		Play(() => p == null || Level.IsPaused);
	}

	protected static bool ResultShown { get { return GameObject.Find("Result") != null; } }

	/// <summary>Serves every passenger as each comes in and is in sight (then doing what is given), until the result screen shows.</summary>
	protected static void PlayLevel(Action served = null)
	{
		while (!ResultShown)
		{
			Player next = null;
			Play(() => ResultShown || (!Level.IsPaused && (next = Passengers().FirstOrDefault(p => !p.IsLeaving && InSight(p))) != null));
			if (ResultShown) break;
			Serve(next);
			if (served != null) served();
		}
	}
}
