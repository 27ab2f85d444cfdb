/*
 * Builds the airport extras into test scenes and plays whole levels against them, checking how
 * each extra behaves. ExtraScene.Register loads the prefabs and music clips of the visitors,
 * carts, joker bag and wagon, then hands Build to LevelScene so that each level's extras are
 * placed by scene name. Every trigger object Build makes goes into the shared Zones list.
 * ExtraTests registers again on construction and on Restart, and its Run wrapper calls Arrivals at
 * every check, passing the moving passengers, the clown and the wagon, with the active zones, to
 * Cross. Select, Send, Meet, Deliver and Finish move passengers through a level by tapping and
 * waiting on conditions, and the tests assert positions, timings, music and saved counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuScene;

/// <summary>
/// The extras of the level scenes, each where the level data or the level scripts look for it, with its script,
/// its collider and the name, tag and fields its script reads; the visitors' prefabs (the card seller, the clown,
/// the doctor, the driver) with their models, and the carts, the joker bag, the carnival wagon and the music of the
/// extras; in Cologne the area the hall lines up in for the wagon, and the door openers it drives through. Art is blank.
/// Arrivals at an extra are sent as Unity's physics would: a passenger (or the clown, or the wagon) coming within a unit
/// enters it.
/// </summary>
public static class ExtraScene
{
	/// <summary>
	/// Holds the zones Build makes, plus the violinist, the duty-exit marker and the door openers
	/// that it adds directly. Arrivals scans only the entries that are non-null and active.
	/// </summary>
	public static List<GameObject> Zones;

	public static void Register()
	{
		// A new list on every call, so objects from a level that ran before a restart are never
		// scanned again.
		Zones = new List<GameObject>();
		// Each clip is registered under "Music/" plus its name, for example "Music/piano", as a
		// new AudioClip. Playing compares against the bare name.
		foreach (string clip in new[] { "piano", "violin", "polonaise_clap" })
			Engine.RegisterAsset("Music/" + clip, new AudioClip());
		Visitor<Amex>("amex", "Untagged");
		Visitor<Doctor>("doctor", "Untagged");
		// The dance test reads GetLastDancer from this Polonaise, found on the clown's clone.
		Visitor<Clown>("clown", "Clown").AddComponent<Polonaise>();
		// The driver is both a walking visitor and a LevelExtra of type DRIVER. Extra keeps the
		// collider that Visitor already added.
		GameObject driver = Visitor<Driver>("driver", "LevelExtra");
		Extra<LevelExtra>(driver, LevelExtra.Extra.DRIVER);
		// The pickup test looks up this "schild" child by name among the driver's children,
		// including inactive ones.
		Add((GameObject)Resources.Load("Prefabs/Models/driver"), "schild");
		Prefab("Prefabs/Elements/cart").AddComponent<Cart>();
		GameObject joker = Prefab("Prefabs/Elements/specialbag");
		joker.tag = "Specialbag";
		joker.AddComponent<BoxCollider>();
		// The joker bag's "move" animation state gets speed 1 as soon as the Animation component
		// is added.
		joker.AddComponent<Animation>()["move"].speed = 1f;
		joker.AddComponent<SpecialBag>();
		// These two prefabs are only loaded; no components are added to them.
		foreach (string sign in new[] { "Dollarsign", "bla" }) Prefab("Prefabs/Elements/" + sign);
		// The carnival wagon drives in along the doors' line, through the entrance and then the exit.
		GameObject wagon = Prefab("Prefabs/Elements/prinzenwagen");
		wagon.tag = "Wagon";
		wagon.transform.position = new Vector3(-2f, 2f, -5f);
		// Turned 90 degrees about y, so its forward axis points along +x, toward the openers at x
		// 0 and x 3 on z -5.
		wagon.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
		wagon.AddComponent<BoxCollider>();
		// Shots gets an empty array rather than being left null.
		wagon.AddComponent<Wagon>().Shots = new ParticleSystem[0];
		foreach (string clip in new[] { "karnevalswagen3", "karnevalswagen4" })
			Engine.RegisterAsset("Music/" + clip, new AudioClip());
		// Build is the hook that LevelScene calls with a scene name to place that level's extras.
		LevelScene.Extras = Build;
	}

	// A visitor walks with its AIFollow from the exit, and carries its model, loaded by name.
	static GameObject Visitor<T>(string name, string tag) where T : MonoBehaviour
	{
		// The prefab is loaded from "Prefabs/" plus the name, for example "Prefabs/clown". The
		// test finds it later by the Unity clone name, such as "clown(Clone)".
		GameObject go = Prefab("Prefabs/" + name);
		go.tag = tag;
		// x 3, z -5 is the same spot as the ExitGate and the ExitOpener that Build places in
		// Cologne.
		go.transform.position = new Vector3(3f, 2f, -5f);
		go.AddComponent<BoxCollider>();
		AIFollow walker = go.AddComponent<AIFollow>();
		// Reflection assigns the walker to T's public m_aifollow field. If T has no such field,
		// GetField returns null and SetValue throws.
		typeof(T).GetField("m_aifollow").SetValue(go.AddComponent<T>(), walker);
		// The model prefab of the same name gets an Animator.
		Prefab("Prefabs/Models/" + name).AddComponent<Animator>();
		return go;
	}

	/// <summary>
	/// Makes an object a tappable extra: it gets the "LevelExtra" tag, a BoxCollider only when it
	/// has no collider yet, and a new LevelExtra of the given type. It then returns the object's
	/// existing T, such as the Exit added by Gate or the WalkableBelt on the belt entry, or adds a
	/// T.
	/// </summary>
	static T Extra<T>(GameObject go, LevelExtra.Extra type) where T : Component
	{
		go.tag = "LevelExtra";
		if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
		go.AddComponent<LevelExtra>().Type = type;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// Makes a trigger object with a BoxCollider at world (x, 0, z) and records it in Zones, so
	/// Arrivals can send movers into it.
	/// </summary>
	static GameObject Zone(string name, float x, float z, GameObject parent = null)
	{
		GameObject go = Add(parent, name);
		go.transform.position = new Vector3(x, 0f, z);
		go.AddComponent<BoxCollider>();
		Zones.Add(go);
		return go;
	}

	/// <summary>
	/// Places a named point under Level/Worldmarkers. A marker gets no collider and is not added to
	/// Zones unless the caller does it.
	/// </summary>
	static GameObject Marker(string name, float x, float z)
	{
		GameObject go = Add(GameObject.Find("Level/Worldmarkers"), name);
		go.transform.position = new Vector3(x, 0f, z);
		return go;
	}

	/// <summary>
	/// Makes an exit zone with the duty flag and the marker to walk to. Its "Indicator" child
	/// starts hidden, and the duty test checks that it turns on for the selected passenger's exit.
	/// </summary>
	static Exit Gate(string name, float x, float z, bool duty, GameObject marker)
	{
		GameObject go = Zone(name, x, z);
		Exit gate = go.AddComponent<Exit>();
		gate.m_duty = duty;
		gate.exitmarker = marker;
		gate.m_indicator = Add(go, "Indicator");
		gate.m_indicator.SetActive(false);
		return gate;
	}

	/// <summary>
	/// The scene names arrive in lower case, and each branch adds only that scene's extras. Sylt
	/// and Cologne share the toilet at (-6, -4), Savonlinna and Cologne share the drinks at (6,
	/// -2), and Sylt and Phi Phi share the bin at (-6, 4).
	/// </summary>
	static void Build(string scene)
	{
		if (scene == "sylt" || scene == "cologne") Extra<Toilet>(Zone("Toilet", -6f, -4f), LevelExtra.Extra.TOILET);
		if (scene == "savonlinna" || scene == "cologne") Extra<Drink>(Zone("Drink", 6f, -2f), LevelExtra.Extra.WATER);
		if (scene == "sylt" || scene == "phiphi") Extra<Bin>(Zone("Bin", -6f, 4f), LevelExtra.Extra.BIN);
		if (scene == "sylt")
		{
			// The piano stands on the level's own "Extra" marker. The piano test checks that the
			// pianist's x and z equal Level.LevelExtra.position.
			Vector3 extra = GameObject.Find("Level/Worldmarkers/Extra").transform.position;
			Extra<Piano>(Zone("Piano", extra.x, extra.z), LevelExtra.Extra.PIANO);
			Infostation info = Extra<Infostation>(Zone("Infostation", 6f, -2f), LevelExtra.Extra.INFOSTATION);
			info.m_position = Add(info.gameObject, "Position");
			// The desk's Position child sits half a unit from the desk zone at (6, -2).
			info.m_position.transform.position = new Vector3(5.5f, 0f, -2f);
		}
		// The pickup test expects the driver to stand 2.9 to 3 units from this spot.
		if (scene == "savonlinna") Marker("DriverSpot", -6f, -4f);
		if (scene == "juliana")
		{
			Extra<Cartstation>(Zone("Cartstation", -6f, -4f), LevelExtra.Extra.CART);
			// Makes the entry at x -5.5 and the exit at x 0.5, both at z 4.5, sharing one locator
			// and belt name. Only the entry becomes a tappable extra.
			foreach (bool entry in new[] { true, false })
			{
				WalkableBelt belt = Zone(entry ? "BeltEntry" : "BeltExit", entry ? -5.5f : 0.5f, 4.5f).AddComponent<WalkableBelt>();
				belt.IsEntry = entry;
				belt.Locator = (GameObject)Resources.Load("Prefabs/Luggage/Locators/juliana_1");
				belt.BeltName = "juliana_1";
				belt.ycorrector = 0.5f;
				// The diva test expects her ride's "move" state to start at time 0.3, equal to
				// animcorrector.
				belt.animcorrector = 0.3f;
				belt.m_stars = Add(belt.gameObject, "Stars");
				belt.m_stars.SetActive(false);
				if (entry) Extra<WalkableBelt>(belt.gameObject, LevelExtra.Extra.WALKABLE_BELT);
			}
		}
		if (scene == "phiphi")
		{
			// The tank is made with Add rather than Zone, so it is not scanned. Arrivals reach the
			// aquarium through the AquaTarget child, one unit in front of the tank at x 7.
			GameObject tank = Add(null, "Aquarium");
			tank.transform.position = new Vector3(7f, 0f, -2f);
			Aquarium aquarium = Extra<Aquarium>(tank, LevelExtra.Extra.AQUARIUM);
			// Two materials, each with a lit and a dark texture at the same index. The aquarium
			// test compares the materials' mainTexture lists against these.
			aquarium.m_materials = new List<Material> { new Material(null), new Material(null) };
			aquarium.m_littextures = new List<Texture> { new Texture(), new Texture() };
			aquarium.m_darktextures = new List<Texture> { new Texture(), new Texture() };
			GameObject front = Zone("AquaTarget", 6f, -2f, tank);
			aquarium.m_target = front.transform;
			front.AddComponent<AquaTarget>().m_aquarium = aquarium;
		}
		if (scene == "maastricht")
		{
			// The violinist is not built here; it is taken from the loaded level by the name
			// "violonist".
			GameObject violinist = GameObject.Find("violonist");
			Zones.Add(violinist);
			Extra<Violonist>(violinist, LevelExtra.Extra.VIOLINIST);
			GameObject dutyexit = Marker("DutyExit", -3f, -5f);
			Zones.Add(dutyexit);
			// Customs lets non-declaring passengers out toward the level's Exit marker, while
			// DutyCustoms sends declaring ones to the DutyExit marker. Both are tappable DUTY
			// extras.
			Extra<Exit>(Gate("Customs", 2.15f, -2.65f, false, GameObject.Find("Level/Worldmarkers/Exit")).gameObject, LevelExtra.Extra.DUTY);
			Extra<Exit>(Gate("DutyCustoms", -3f, -3.5f, true, dutyexit).gameObject, LevelExtra.Extra.DUTY);
		}
		if (scene == "cologne")
		{
			// This exit gate is a zone for Arrivals but not a LevelExtra, so it cannot be tapped.
			Gate("ExitGate", 3f, -5f, false, GameObject.Find("Level/Worldmarkers/Exit"));
			GameObject spalier = Add(null, "SpalierArea");
			spalier.transform.position = new Vector3(-4f, 0f, -1f);
			// The area is scaled to 0.3 on x and z and stays at y 1.
			spalier.transform.localScale = new Vector3(0.3f, 1f, 0.3f);
			spalier.AddComponent<Spalier>();
			// The entry opener goes at x 0 and the exit opener at x 3, both at z -5. This is the
			// wagon's line from x -2, and the second spot is the visitors' exit.
			foreach (bool exit in new[] { false, true })
			{
				GameObject opener = Add(null, exit ? "ExitOpener" : "EntryOpener");
				opener.transform.position = new Vector3(exit ? 3f : 0f, 0f, -5f);
				opener.AddComponent<DoorOpener>().IsExit = exit;
				Zones.Add(opener);
			}
		}
	}
}

/// <summary>The extras of the airports, each with a passenger who needs it and one who does not.</summary>
public class ExtraTests : LevelTest
{
	/// <summary>
	/// Registers the prefabs and the Build hook before any test calls StartLevel.
	/// </summary>
	public ExtraTests() { ExtraScene.Register(); }

	protected override void Restart()
	{
		base.Restart();
		// Registering again after the base restart gives a fresh Zones list, so the second level
		// of a test gets its extras.
		ExtraScene.Register();
	}

	/// <summary>
	/// The clown is found by its clone name; this is null in scenes without a clown.
	/// </summary>
	static GameObject Clown { get { return GameObject.Find("clown(Clone)"); } }

	/// <summary>Plays on as <see cref="LevelTest.Play(Func{bool}, float)"/>, with the extras' trigger messages.</summary>
	static void Run(Func<bool> done, float seconds = 240f) { Play(() => { Arrivals(); return done(); }, seconds); }

	/// <summary>
	/// Waits a fixed time. The limit is one second past the end, so the time condition always ends
	/// the wait first. For example, Run(2f) at time 10 ends once Time.time reaches 12.
	/// </summary>
	static void Run(float seconds)
	{
		float end = Time.time + seconds;
		Run(() => Time.time >= end, seconds + 1f);
	}

	static void Arrivals()
	{
		// No arrivals are sent until the level and its players exist, as during loading.
		if (GlobalManager.GetInstance == null || Level == null || Level.Players == null) return;
		List<GameObject> movers = Passengers().Select(p => p.gameObject).ToList();
		if (Clown != null) movers.Add(Clown);
		GameObject wagon = GameObject.Find("prinzenwagen(Clone)");
		if (wagon != null) movers.Add(wagon);
		// The predicate marks the exits, the info desk and the door openers among the zones handed
		// to Cross.
		Cross(movers, ExtraScene.Zones.Where(z => z != null && z.activeInHierarchy).ToArray(),
			zone => zone.GetComponent<Exit>() != null || zone.GetComponent<Infostation>() != null || zone.GetComponent<DoorOpener>() != null);
	}

	/// <summary>
	/// Throws if the named object is not in the current scene, so it may only be called for extras
	/// that Build made there.
	/// </summary>
	static LevelExtra Extra(string name) { return Find(name).GetComponent<LevelExtra>(); }

	/// <summary>
	/// These hold the last passenger Select tapped and the time of that tap. Being static, they
	/// carry over between tests and are only compared with Time.time.
	/// </summary>
	static Player s_tapped;
	static float s_tappedAt;

	/// <summary>Taps a passenger unless selected, two seconds after a tap on another (so as not to pair the two).</summary>
	static void Select(Player p)
	{
		if (p.IsSelected) return;
		// For example, if another passenger was tapped at 10.0 and it is now 11.0, this plays 1.1
		// more seconds before tapping.
		if (s_tapped != null && s_tapped != p && Time.time < s_tappedAt + 2.1f) Run(s_tappedAt + 2.1f - Time.time);
		s_tapped = p;
		s_tappedAt = Time.time;
		Tap(p);
	}

	/// <summary>Taps the passenger, then the extra, and plays on until the need is met (tapping again if the card seller stopped it).</summary>
	static void Send(Player p, Action tap, Func<bool> met)
	{
		Select(p);
		tap();
		// Being talked to ends the wait early, because the card seller cancels the order.
		Run(() => met() || p.TalkedTo);
		// A second try is made only when the first was cut short; the second waits on the need
		// alone.
		if (met()) return;
		Select(p);
		tap();
		Run(met);
	}

	/// <summary>Meets a passenger's needs at the extras, as the player would.</summary>
	static void Meet(Player p)
	{
		// Needs are met in a fixed order: sick, garbage, toilet, drink, then cart.
		if (p.Sick) Send(p, () => Tap(Extra("Infostation")), () => !p.Sick);
		if (p.HasGarbage) Send(p, () => Tap(Extra("Bin")), () => !p.HasGarbage);
		if (p.MustPee)
		{
			// Waits until the toilet is free, so the passenger is not turned away at a busy
			// toilet.
			Run(() => !Find("Toilet").GetComponent<Toilet>().Occupied);
			Send(p, () => Tap(Extra("Toilet")), () => !p.MustPee);
		}
		if (p.MustDrink) Send(p, () => Tap(Extra("Drink")), () => !p.MustDrink);
		if (p.NeedsCart) Send(p, () => Tap(Extra("Cartstation")), () => p.HasCart);
	}

	/// <summary>Serves a passenger once it is in: its needs, its bags, its driver; plays on until it left.</summary>
	static void Deliver(Player p)
	{
		Run(() => p.HasReachedEntry);
		Meet(p);
		// The need checks come first because a passenger with an open need does not take his bag
		// at his belt.
		Send(p, () => Tap(TargetOf(p)), () => p.IsCarryingBag);
		// The wait ends when the passenger's object is destroyed, which Unity's == treats as null.
		if (p.Pickup) Send(p, () => Tap(Find("driver(Clone)").transform), () => p == null);
		// A pause also ends the wait, since the level pauses when its result screen shows.
		Run(() => p == null || Level.IsPaused);
	}

	/// <summary>Serves every passenger as each comes in and is in sight (first sending him where given), until the result screen shows and the counters are saved.</summary>
	static void Finish(Action<Player> first = null)
	{
		// Next returns null once the result screen shows, which ends the loop.
		for (Player next = Next(); next != null; next = Next())
		{
			if (first != null) first(next);
			Deliver(next);
		}
	}

	/// <summary>Plays on until a passenger in sight waits to be served, or the result screen shows (then null).</summary>
	static Player Next()
	{
		Player next = null;
		// The found passenger is stored in next from inside the condition. Passengers already
		// leaving, leaving by the duty exit, carrying a bag or out of sight are skipped.
		Run(() => ResultShown || (!Level.IsPaused && (next = Passengers().FirstOrDefault(p => !p.IsLeaving && !p.DutyLeaving && !p.IsCarryingBag && InSight(p))) != null));
		// Returns null whenever the result screen shows, even if a passenger was found in the same
		// check.
		return ResultShown ? null : next;
	}

	/// <summary>
	/// The counter "toilet" is read from the key "m_toiletcounter", giving 0 when the key is unset.
	/// </summary>
	static int Saved(string counter) { return PlayerPrefs.GetInt("m_" + counter + "counter", 0); }

	/// <summary>
	/// Measures horizontal distance and ignores height. For example, (0, 5, 0) and (3, 0, 4) are 5
	/// apart.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.z - b.z) * (a.z - b.z)); }

	static float Away(Player p, string extra) { return Flat(p.transform.position, Find(extra).transform.position); }

	/// <summary>Standing on a spot of the waiting area (x -1.5 to 0.5, z -4 to -2).</summary>
	static bool Waiting(Player p) { return !p.IsMoving && InArea(p.transform.position); }

	/// <summary>
	/// The waiting area widened by 0.1 on each side, so spots on its edge still count.
	/// </summary>
	static bool InArea(Vector3 at) { return at.x > -1.6f && at.x < 0.6f && at.z > -4.1f && at.z < -1.9f; }

	/// <summary>Walking back to a spot of the waiting area.</summary>
	static bool Homing(Player p) { return p.IsMoving && InArea(p.GetComponent<AIFollow>().targetposition); }

	/// <summary>
	/// Sets each given key to 1 in PlayerPrefs.
	/// </summary>
	static void Unlock(params string[] levels) { foreach (string l in levels) PlayerPrefs.SetInt(l, 1); }

	static GameObject Doctor { get { return GameObject.Find("doctor(Clone)"); } }

	static float Apart(Component a, Component b) { return Flat(a.transform.position, b.transform.position); }

	/// <summary>
	/// True only while music plays a clip with exactly this name.
	/// </summary>
	static bool Playing(string clip) { return Music.isPlaying && Music.clip.name == clip; }

	/// <summary>How much of its patience a passenger loses a second, over the next seconds.</summary>
	static float Loss(Player p, float seconds = 5f)
	{
		float before = Bar(p), start = Time.time;
		Run(seconds);
		// The drop is divided by the time that actually passed. For example, a bar falling from
		// 0.8 to 0.7 over 5 seconds gives 0.02.
		return (before - Bar(p)) / (Time.time - start);
	}

	/// <summary>
	/// The first passenger being talked to, or null if none is.
	/// </summary>
	static Player Talked() { return Passengers().FirstOrDefault(p => p.TalkedTo); }

	static int Points { get { return GlobalManager.GetGameProgress.Score; } }

	static Target FreeTarget()
	{
		Target free = null;
		// Waits for a target under "Targetzones" that is not pre-occupied, and keeps it in free.
		Run(() => (free = Find("Targetzones").GetComponentsInChildren<Target>().FirstOrDefault(t => !t.PreOccupied)) != null);
		return free;
	}

	/// <summary>
	/// Two passengers waiting, one with the need: the extra's tap sends only him, the extra serves only him as he
	/// walks in (the other walking in is not served), and he goes back to wait.
	/// </summary>
	static Player NeedMet(string extra, Func<Player, bool> needs, Action tap)
	{
		// Only passengers standing in the waiting area and in sight are picked.
		Func<Player, bool> shown = p => Waiting(p) && InSight(p);
		Run(() => Passengers().Any(p => needs(p) && shown(p)) && Passengers().Any(p => !needs(p) && shown(p)));
		Player needy = Passengers().First(p => needs(p) && shown(p)), other = Passengers().First(p => !needs(p) && shown(p));
		Select(other);
		tap();
		// Sends the trigger directly, as if the passenger without the need had walked into the
		// extra.
		Find(extra).SendMessage("OnTriggerEnter", other.collider);
		Run(1f);
		Assert.True(Waiting(other));
		Assert.False(needs(other));
		Send(needy, tap, () => !needs(needy));
		// After being served, the needy passenger must be within a unit of the extra and walking
		// back to wait.
		Assert.True(Away(needy, extra) < 1f);
		Assert.True(Homing(needy));
		return needy;
	}

	[Fact]
	public void A_passenger_who_must_pee_uses_a_free_toilet_for_5_seconds_a_second_is_turned_away_while_it_is_busy_and_one_who_need_not_is_not_sent()
	{
		Unlock("level_0_0", "level_0_1");
		// The fixed seed makes the level bring the two passengers who must pee that this test
		// waits for.
		UnityEngine.Random.seed = 23;
		StartLevel("Sylt", 3);
		Run(() => Passengers().Count(p => p.MustPee && Waiting(p)) == 2);
		Player first = Passengers().First(p => p.MustPee), second = Passengers().Last(p => p.MustPee), other = Passengers().First(p => !p.MustPee && Waiting(p));
		Toilet toilet = Find("Toilet").GetComponent<Toilet>();
		Select(other);
		Tap(Extra("Toilet"));
		Find("Toilet").SendMessage("OnTriggerEnter", other.collider);
		Run(1f);
		Assert.True(Waiting(other));
		Assert.False(toilet.Occupied || other.IsUsingToilet);

		// Both are sent at once, so one finds the toilet busy.
		foreach (Player p in new[] { first, second }) { Select(p); Tap(Extra("Toilet")); }
		Run(() => toilet.Occupied);
		Player user = first.IsUsingToilet ? first : second, turned = user == first ? second : first;
		float occupied = Time.time;
		Assert.True(Away(user, "Toilet") < 1f);
		Run(() => Away(turned, "Toilet") < 1f);
		Assert.True(toilet.Occupied && Homing(turned) && turned.MustPee && !turned.IsUsingToilet);
		Run(() => !toilet.Occupied);
		// The toilet must free up 5 seconds after it was taken, give or take 0.1.
		Assert.InRange(Time.time - occupied, 4.9f, 5.1f);
		Assert.False(user.MustPee || user.IsUsingToilet);
		Run(() => Waiting(user));

		Finish();
		// Both uses are counted: Finish's Meet sends the passenger who was turned away again.
		Assert.Equal(2, Saved("toilet"));
	}

	[Fact]
	public void A_thirsty_passenger_sent_to_the_drinks_drinks_and_goes_back_to_wait_and_one_who_is_not_thirsty_is_neither_sent_nor_served()
	{
		Unlock("level_0_2");
		StartLevel("Savonlinna", 1);
		NeedMet("Drink", p => p.MustDrink, () => Tap(Extra("Drink")));
		Finish();
		Assert.Equal(1, Saved("drinkwater"));
	}

	[Fact]
	public void A_passenger_with_garbage_sent_to_the_bin_throws_it_away_and_one_without_is_neither_sent_nor_counted()
	{
		Unlock("level_0_0");
		UnityEngine.Random.seed = 5;
		StartLevel("Sylt", 2);
		NeedMet("Bin", p => p.HasGarbage, () => Tap(Extra("Bin")));
		Finish();
		Assert.Equal(2, Saved("trashcan"));
	}

	[Fact]
	public void A_passenger_with_two_bags_takes_a_cart_at_the_station_and_loads_both_on_it_and_one_with_a_bag_gets_none()
	{
		Unlock("level_1_0");
		StartLevel("Princess Juliana", 1);
		// Only a passenger who needs a cart and does not have one yet counts as needy.
		Player p = NeedMet("Cartstation", x => x.NeedsCart && !x.HasCart, () => Tap(Extra("Cartstation")));
		Run(0.1f);
		Assert.Single(Passengers(), x => x.HasCart);
		Assert.Same(p.transform, p.Cart.transform.parent);
		// The cart hangs on the passenger, 1.9 units below him.
		Assert.Equal(new Vector3(0f, -1.9f, 0f), p.Cart.transform.localPosition);
		Select(p);
		// Two filled icons: the passenger's two bags.
		Assert.Equal(2, Menu.m_icons.Count(i => i.spriteName != "empty"));
		Send(p, () => Tap(TargetOf(p)), () => p.IsCarryingBag);
		Luggage[] bags = p.Cart.GetComponentsInChildren<Luggage>();
		Assert.Equal(p.Wanted.OrderBy(l => l.id), bags.Select(b => b.Attached).OrderBy(l => l.id));
		// The two bags lie stacked on the cart at heights 0.03 and 0.05, rounded to three
		// decimals.
		Assert.Equal(new[] { 0.03f, 0.05f }, bags.Select(b => (float)Math.Round(b.transform.localPosition.y, 3)));
		Finish();
		Assert.Equal(1, Saved("trolley"));
	}

	[Fact]
	public void A_sick_passenger_sent_to_the_info_desk_waits_there_for_the_doctor_who_cures_him_in_4_seconds_and_a_healthy_one_calls_no_doctor()
	{
		Unlock("level_0_0", "level_0_1");
		UnityEngine.Random.seed = 27;
		StartLevel("Sylt", 3);
		Run(() => Passengers().Any(p => p.Sick && Waiting(p)) && Passengers().Any(p => !p.Sick && Waiting(p)));
		Player sick = Passengers().First(p => p.Sick), healthy = Passengers().First(p => !p.Sick && Waiting(p));
		Infostation desk = Find("Infostation").GetComponent<Infostation>();
		Select(healthy);
		Tap(Extra("Infostation"));
		// The enter and exit messages are sent straight away, so no doctor is called.
		desk.gameObject.SendMessage("OnTriggerEnter", healthy.collider);
		desk.gameObject.SendMessage("OnTriggerExit", healthy.collider);
		Run(1f);
		Assert.True(Waiting(healthy));
		Assert.Null(Doctor);

		// Selected, a sick passenger does not know his bag: the icon shows one passenger's bag after another.
		Select(sick);
		HashSet<string> icons = new HashSet<string>();
		// Collects the first icon's sprite names for at most 5 seconds, until three different ones
		// have shown.
		Run(() => { icons.Add(Menu.m_icons[0].spriteName); return icons.Count > 2; }, 5f);
		Send(sick, () => Tap(Extra("Infostation")), () => sick.IsUsingInfo);
		Run(0.5f);
		Assert.True(Away(sick, "Infostation") < 1f && !sick.IsMoving);
		Assert.True(desk.Occupied);
		// A tap on his target while he waits at the desk must not send him off.
		Tap(TargetOf(sick));
		Assert.False(sick.IsPreOccupying);
		Run(() => Vector3.Distance(Doctor.transform.position, sick.transform.position) < 1f);
		float reached = Time.time;
		Assert.True(Away(sick, "Infostation") < 1f);
		Run(() => !sick.Sick);
		// The cure must take 4 seconds, give or take 0.1, from the doctor's arrival.
		Assert.InRange(Time.time - reached, 3.9f, 4.1f);
		Assert.True(Homing(sick));
		FlightLuggage own = sick.Wanted[0];
		// Once cured, the icon names his own bag: the type in lower case, a dot, then ColorIndex
		// plus one, so colour 0 gives ".1".
		Assert.Equal(own.Type.ToString().ToLower() + "." + (own.ColorIndex + 1), Menu.m_icons[0].spriteName);
		Assert.Equal(Level.LevelExit, Doctor.GetComponent<AIFollow>().targetposition);
		Run(() => Away(sick, "Infostation") > 1f);
		Assert.False(desk.Occupied);

		Finish();
		Assert.Equal(1, Saved("doc"));
	}

	[Fact]
	public void With_two_sick_passengers_in_the_hall_the_doctor_cures_the_one_at_the_info_desk()
	{
		Unlock("level_0_0", "level_0_1");
		UnityEngine.Random.seed = 31;
		StartLevel("Sylt", 3);
		Run(() => Passengers().Count(p => p.Sick && Waiting(p)) == 2);
		Player first = Passengers().First(p => p.Sick), second = Passengers().Last(p => p.Sick);
		Send(first, () => Tap(Extra("Infostation")), () => !first.Sick);
		// The doctor goes to the passenger sent to the desk, and the second stays sick.
		Assert.True(Apart(Doctor.transform, first) < 1f);
		Assert.True(second.Sick);
	}

	[Fact]
	public void A_passenger_to_be_picked_up_keeps_waiting_with_his_bag_until_sent_to_his_driver_who_holds_up_a_sign_and_one_who_is_not_leaves_with_his()
	{
		Unlock("level_0_2");
		UnityEngine.Random.seed = 5;
		StartLevel("Savonlinna", 1);
		Run(() => Passengers().Any(p => p.Pickup));
		Player pickup = Passengers().Single(p => p.Pickup);
		Driver driver = Find("driver(Clone)").GetComponent<Driver>();
		GameObject sign = driver.gameObject.GetComponentsInChildren<Transform>(true).Single(t => t.name == "schild").gameObject;
		Assert.False(sign.activeSelf);
		// The sign shows only after the level has run for a while.
		Run(() => sign.activeSelf);
		Assert.InRange(Vector3.Distance(driver.transform.position, Find("Level/Worldmarkers/DriverSpot").transform.position), 2.9f, 3f);

		Player other = null;
		Run(() => (other = Passengers().FirstOrDefault(p => !p.Pickup && !p.MustDrink && Waiting(p))) != null);
		Select(other);
		// Tapping the driver with a passenger who is not to be picked up must leave that passenger
		// waiting.
		Tap(driver);
		Run(1f);
		Assert.True(Waiting(other));
		Send(other, () => Tap(TargetOf(other)), () => other.IsCarryingBag);
		Assert.True(other.IsLeaving);

		Run(() => pickup.HasReachedEntry);
		Send(pickup, () => Tap(TargetOf(pickup)), () => pickup.IsCarryingBag);
		// With his bag, the pickup passenger walks back to wait instead of leaving.
		Assert.False(pickup.IsLeaving);
		Assert.True(Homing(pickup));
		Run(() => Waiting(pickup));
		// Two more seconds confirm that he stays.
		Run(2f);
		Assert.True(Waiting(pickup));
		Send(pickup, () => Tap(driver), () => pickup.IsLeaving);
		// Sent to the driver, he leaves from within a unit of him. The sign is then put away and
		// the driver heads for the exit.
		Assert.True(Apart(pickup, driver) <= 1f);
		Assert.False(sign.activeSelf);
		Assert.Equal(Level.LevelExit, driver.GetComponent<AIFollow>().targetposition);
		Run(() => pickup == null);
	}

	[Fact]
	public void A_passenger_sent_to_the_piano_plays_it_until_sent_on_and_one_not_sent_does_not_play_and_a_tap_on_the_piano_selects_its_player()
	{
		StartLevel("Sylt", 1);
		Run(() => Passengers().Count(Waiting) == 2);
		Player pianist = Passengers()[0], other = Passengers()[1];
		// A passenger who walks in unsent does not play, and the scene's own music keeps playing.
		Find("Piano").SendMessage("OnTriggerEnter", other.collider);
		Run(1f);
		Assert.True(Waiting(other));
		Assert.True(Playing("sylt"));

		Select(pianist);
		Tap(Extra("Piano"));
		Run(() => pianist.State == Player.PlayerState.PLAYING_PIANO);
		Vector3 at = pianist.transform.position, piano = Level.LevelExtra.position;
		Assert.Equal((piano.x, piano.z), (at.x, at.z));
		Assert.True(Playing("piano"));
		Select(other);
		// With the pianist playing, a tap on the piano selects the pianist instead of the other
		// passenger.
		Tap(Extra("Piano"));
		Assert.True(pianist.IsSelected);
		Assert.False(other.IsSelected);
		Run(2f);
		Assert.Equal(at, pianist.transform.position);

		Tap(TargetOf(pianist));
		Assert.False(Playing("piano"));
		// Sent on, the pianist stops the piano music and stands 0.9 to 1 unit from it.
		Assert.InRange(Away(pianist, "Piano"), 0.9f, 1f);
		Run(() => pianist.IsCarryingBag);
		Finish();
		Assert.Equal(1, Saved("piano"));
	}

	[Fact]
	public void A_passenger_sent_to_the_violinist_pays_him_once_for_20_seconds_of_music_that_keeps_everyone_patient_longer_and_one_not_sent_pays_nothing()
	{
		Unlock("level_3_0");
		StartLevel("Maastricht Aachen", 1);
		Run(() => Passengers().Count(Waiting) == 2);
		Player other = Passengers()[1], payer = null;
		Violonist violinist = Find("violonist").GetComponent<Violonist>();
		Find("violonist").SendMessage("OnTriggerEnter", other.collider);
		// This measures the normal rate of patience loss before any music.
		float normal = Loss(other);
		Assert.False(violinist.IsPlaying);

		Run(() => (payer = Passengers().FirstOrDefault(p => p != other && Waiting(p) && InSight(p))) != null);
		Send(payer, () => Tap(Extra("violonist")), () => payer.HasGivenCredit);
		Assert.True(Away(payer, "violonist") < 1f);
		Assert.True(Homing(payer));
		Run(0.1f);
		float start = Time.time;
		Assert.True(Playing("violin"));
		// While the violin plays, the rate of loss is about nine tenths of normal.
		Assert.InRange(Loss(other) / normal, 0.89f, 0.91f);
		Select(payer);
		Tap(Extra("violonist"));
		Run(1f);
		// A second tap does not send the payer back, because the violinist is paid only once.
		Assert.False(Away(payer, "violonist") < 3f);
		Run(() => !violinist.IsPlaying);
		// The music stops 20 seconds after it starts, give or take 0.1, and the rate returns to
		// normal.
		Assert.InRange(Time.time - start, 19.9f, 20.1f);
		Assert.False(Music.isPlaying);
		Assert.InRange(Loss(other) / normal, 0.99f, 1.01f);
		Finish();
		Assert.Equal(1, Saved("violin"));
	}

	[Fact]
	public void The_violinist_still_playing_as_a_level_of_Maastricht_Aachen_ends_earns_his_achievement()
	{
		Unlock("level_3_0");
		// The achievement id must be registered before it can be reported.
		Gree.Achievement.RegisteredIds.Add("10004347");
		StartLevel("Maastricht Aachen", 1);
		// Each passenger first pays the violinist once waiting, which keeps him playing until the
		// level ends.
		Finish(p =>
		{
			Run(() => Waiting(p));
			Send(p, () => Tap(Extra("violonist")), () => p.HasGivenCredit);
		});
		Assert.True(Find("violonist").GetComponent<Violonist>().IsPlaying);
		Assert.Contains("10004347", Gree.Achievement.ReportedProgress.Select(a => a.id));
	}

	[Fact]
	public void Speedup_makes_the_card_seller_and_the_clown_walk_faster()
	{
		Unlock("level_1_0");
		StartLevel("Princess Juliana", 1);
		AIFollow seller = Find("amex(Clone)").GetComponent<AIFollow>();
		float walk = seller.speed;
		Press("Speedup");
		Assert.Equal(2 * walk, seller.speed);

		// Restart resets the level and registers the extras again for the second scene.
		Restart();
		Unlock("airport_5");
		StartLevel("Cologne Bonn", 1);
		AIFollow clown = Clown.GetComponent<AIFollow>();
		walk = clown.speed;
		Press("Speedup");
		Assert.Equal(2 * walk, clown.speed);
	}

	[Fact]
	public void The_card_seller_talks_to_three_waiting_passengers_in_turn_each_losing_patience_faster_until_sent_on_and_then_keeps_away_a_minute()
	{
		Unlock("level_1_0");
		StartLevel("Princess Juliana", 1);
		GameObject seller = Find("amex(Clone)");
		Transform signs = Menu.m_dollaranchor.transform;
		List<Player> talked = new List<Player>();
		for (int n = 0; n < 3; n++)
		{
			Player p = null;
			Run(() => (p = Talked()) != null);
			Assert.DoesNotContain(p, talked);
			talked.Add(p);
			Assert.True(Apart(seller.transform, p) < 1f && !p.IsMoving);
			Assert.All(Passengers().Where(x => x.IsPreOccupying || x.IsLeaving), x => Assert.False(x.TalkedTo));
			if (n == 0)
			{
				// A sign shows above each of the two every second.
				int shown = signs.GetChildCount();
				// While talked to, the passenger loses patience about 1.15 times as fast as his
				// type's patiencelosefactor.
				Assert.InRange(Loss(p, 2.5f) / GlobalManager.GetSavemanager.GetPassenger(p.Type).patiencelosefactor, 1.14f, 1.16f);
				Assert.Equal(4, signs.GetChildCount() - shown);
			}
			Target free = FreeTarget();
			Select(p);
			// Sending a passenger on ends the talk.
			Tap(free);
			Assert.False(p.TalkedTo);
		}
		Assert.Equal(Level.LevelExit, seller.GetComponent<AIFollow>().targetposition);
		float left = Time.time;
		// No one is talked to for 55 seconds after the seller leaves for the exit.
		Run(() => Talked() != null || Time.time > left + 55f);
		Assert.Null(Talked());
		Run(() => Talked() != null);
		// The seller is back talking 60 to 70 seconds after leaving.
		Assert.InRange(Time.time - left, 60f, 70f);
	}

	[Fact]
	public void The_diva_sent_to_the_walkable_belt_rides_it_at_the_belts_speed_sped_up_too_to_its_end_and_goes_back_to_wait_and_no_one_else_is_sent_or_rides()
	{
		Unlock("level_1_0");
		UnityEngine.Random.seed = 13;
		StartLevel("Princess Juliana", 1);
		Run(() => Passengers().Any(p => p.Type == Player.PlayerType.DIVA && Waiting(p)) && Passengers().Any(p => p.Type != Player.PlayerType.DIVA && Waiting(p)));
		Player diva = Passengers().First(p => p.Type == Player.PlayerType.DIVA), other = Passengers().First(p => p != diva && Waiting(p));
		GameObject stars = Find("BeltEntry").GetComponent<WalkableBelt>().m_stars;
		Select(other);
		Tap(Extra("BeltEntry"));
		// A passenger who is not the diva is not carried, and the stars stay hidden.
		Find("BeltEntry").SendMessage("OnTriggerEnter", other.collider);
		Run(1f);
		Assert.True(Waiting(other) && !other.IsWalkingOnBelt);
		Assert.False(stars.activeSelf);

		// Speedup is pressed first, so the ride's speed is checked at the sped-up belt speed.
		Press("Speedup");
		Send(diva, () => Tap(Extra("BeltEntry")), () => diva.IsWalkingOnBelt);
		Assert.True(stars.activeSelf);
		Assert.False(diva.IsSelected);
		Transform ride = diva.transform.parent.parent;
		Assert.Equal("juliana_1(Clone)", ride.name);
		AnimationState move = ride.GetComponent<Luggage>().m_anim["move"];
		// The ride's speed matches the first belt's, and it starts at 0.3, the belt entry's
		// animcorrector.
		Assert.Equal((Level.Luggage.Belts[0].animation["move"].speed, 0.3f), (move.speed, move.time));
		Tap(diva);
		Assert.False(diva.IsSelected);
		float bar = Bar(diva);
		Run(2f);
		// Her patience does not fall while she rides.
		Assert.Equal(bar, Bar(diva));

		// The belt carries her to its end.
		ride.position = Find("BeltExit").transform.position;
		// Moving the ride onto BeltExit brings her within a unit of that zone at the next arrivals
		// check.
		Run(0.1f);
		Assert.False(diva.IsWalkingOnBelt);
		Assert.Null(diva.transform.parent);
		// The ride is destroyed once she steps off.
		Assert.True(ride == null);
		Assert.True(Homing(diva));
		Finish();
		Assert.Equal(1, Saved("divabelt"));
	}

	[Fact]
	public void A_passenger_sent_to_the_aquarium_lights_its_tanks_for_20_seconds_that_keep_everyone_patient_longer_once_and_one_not_sent_lights_nothing()
	{
		Unlock("level_2_0");
		StartLevel("Phi Phi Island", 1);
		Run(() => Passengers().Count(Waiting) == 2);
		Player visitor = Passengers()[0], other = Passengers()[1];
		Aquarium tank = Find("Aquarium").GetComponent<Aquarium>();
		// Walking to the tank unsent keeps the dark textures on.
		Find("AquaTarget").SendMessage("OnTriggerEnter", other.collider);
		float normal = Loss(other);
		Assert.Equal(tank.m_darktextures, tank.m_materials.Select(m => m.mainTexture));

		Send(visitor, () => Tap(Extra("Aquarium")), () => visitor.HasVisitedAquarium);
		Assert.True(Away(visitor, "AquaTarget") < 1f);
		Assert.True(Homing(visitor));
		Run(0.1f);
		float start = Time.time;
		// Once visited, the tanks show their lit textures and patience is lost at about nine
		// tenths of the normal rate.
		Assert.Equal(tank.m_littextures, tank.m_materials.Select(m => m.mainTexture));
		Assert.InRange(Loss(other) / normal, 0.89f, 0.91f);
		Select(visitor);
		Tap(Extra("Aquarium"));
		Run(1f);
		// A second tap does not send the visitor back to the tank.
		Assert.False(Away(visitor, "AquaTarget") < 3f);
		// The tanks go dark 20 seconds after lighting, and the rate returns to normal.
		Run(() => tank.m_materials[0].mainTexture == tank.m_darktextures[0]);
		Assert.InRange(Time.time - start, 19.9f, 20.1f);
		Assert.InRange(Loss(other) / normal, 0.99f, 1.01f);
	}

	[Fact]
	public void A_duty_passenger_sent_to_the_duty_exit_declares_and_scores_as_usual_and_one_leaving_by_the_normal_exit_is_let_through_for_more_or_busted()
	{
		Unlock("level_3_0");
		// The fixed seed decides which passengers carry duty goods, and so the outcome list
		// checked below.
		UnityEngine.Random.seed = 28;
		StartLevel("Maastricht Aachen", 1);
		Exit normal = Find("Customs").GetComponent<Exit>(), duty = Find("DutyCustoms").GetComponent<Exit>();
		Player declared = null;
		Run(() => (declared = Passengers().FirstOrDefault(p => p.Duty && p.HasReachedEntry)) != null);
		Select(declared);
		Assert.Equal("zollIcon", Menu.m_duty.spriteName);
		Tap(duty);
		// The duty exit's indicator stays hidden until he has his bag.
		Assert.False(duty.m_indicator.activeSelf);
		Send(declared, () => Tap(TargetOf(declared)), () => declared.IsCarryingBag);
		Assert.True(declared.DutyLeaving && !declared.IsLeaving);
		int score = declared.Score, before = Points;
		Select(declared);
		// With his bag, he first points at the normal exit; a tap on the duty exit moves the
		// indicator there.
		Assert.True(normal.m_indicator.activeSelf && !duty.m_indicator.activeSelf);
		Tap(duty);
		Assert.True(duty.m_indicator.activeSelf && !normal.m_indicator.activeSelf);
		Run(() => declared == null);
		// Leaving by the duty exit scores exactly his own points and does not bust him.
		Assert.Equal(score, Points - before);
		Assert.False(declared.Busted);

		// The rest leave by the normal exit: each smuggler let through multiplies his points, 2 times, then 3, until
		// one is busted and loses 100 points times 1, then 1.5, then 2.
		List<string> outcomes = new List<string>();
		for (Player next = Next(); next != null; next = Next())
		{
			before = Points;
			Send(next, () => Tap(TargetOf(next)), () => next.IsCarryingBag);
			score = next.Score;
			Run(() => next == null || Level.IsPaused);
			// Points and score are ints, so the ratio is truncated. For example, 300 points on a
			// score of 100 gives "x3".
			outcomes.Add((next.Duty ? "duty " : "") + (next.Busted ? (Points - before).ToString() : "x" + (Points - before) / score));
		}
		Assert.Equal(new[] { "x1", "x1", "duty x2", "duty x3", "duty -200" }, outcomes);
		// The counter shows the two smugglers let through.
		Assert.Equal(2, Saved("smuggling"));
	}

	[Fact]
	public void The_clown_draws_three_waiting_passengers_into_a_polonaise_behind_him_passing_those_sent_to_the_belts_and_frees_them_at_the_exit()
	{
		Unlock("airport_5");
		UnityEngine.Random.seed = 1;
		StartLevel("Cologne Bonn", 1);
		GameObject clown = Clown;
		Player busy = null;
		// The passenger sent to his belt is passed over by the clown.
		Run(() => (busy = Passengers().FirstOrDefault(p => p.HasTakenWaiting)) != null);
		Select(busy);
		Tap(TargetOf(busy));
		Run(() => Passengers().Any(p => p.IsDancing));
		Assert.True(Playing("polonaise_clap"));
		List<Player> line = new List<Player>();
		Run(() =>
		{
			Assert.DoesNotContain(Passengers(), p => p.IsDancing && (p.IsPreOccupying || p.IsLeaving));
			line.RemoveAll(p => !p.IsDancing);
			// Tracks the dancers in the order they joined, dropping any who stop dancing.
			line.AddRange(Passengers().Where(p => p.IsDancing).Except(line));
			return line.Count == 3;
		});
		Assert.False(busy.IsDancing);
		Assert.Equal(Level.LevelExit, clown.GetComponent<AIFollow>().targetposition);
		Run(0.7f);
		// After 0.7 seconds, each dancer walks 0.5 to 0.7 units behind the one in front, and the
		// first behind the clown.
		Assert.InRange(Apart(line[0], clown.transform), 0.5f, 0.7f);
		Assert.InRange(Apart(line[1], line[0]), 0.5f, 0.7f);
		Assert.InRange(Apart(line[2], line[1]), 0.5f, 0.7f);

		Run(() => !line[0].IsDancing);
		// The dancers are freed only once the clown is within a unit of the exit.
		Assert.True(Flat(clown.transform.position, Level.LevelExit) < 1f);
		Assert.All(line, p => Assert.True(Homing(p) && !p.IsDancing));
		Assert.True(Playing("cologne") || Playing("cologne2"));
		float start = Time.time;
		// The clown does not return to start another polonaise within 95 seconds.
		Run(() => Passengers().Any(p => p.IsDancing) || Time.time > start + 95f);
		Assert.DoesNotContain(Passengers(), p => p.IsDancing);
	}

	[Fact]
	public void A_tap_on_a_dancer_selects_the_last_in_the_line_and_the_last_sent_on_leaves_it_until_none_dance_and_the_music_of_Cologne_returns()
	{
		Unlock("airport_5");
		UnityEngine.Random.seed = 1;
		StartLevel("Cologne Bonn", 1);
		Run(() => Passengers().Count(p => p.IsDancing) == 2);
		// With two dancing, the one not last in the line is the one in front.
		Player last = Clown.GetComponent<Polonaise>().GetLastDancer(), front = Passengers().Single(p => p.IsDancing && p != last);
		// A tap on the front dancer selects the last one.
		Tap(front);
		Assert.True(last.IsSelected);
		Assert.False(front.IsSelected);
		Tap(FreeTarget());
		Assert.False(last.IsDancing);
		Assert.True(last.IsPreOccupying && front.IsDancing);
		Assert.True(Playing("polonaise_clap"));
		Tap(front);
		Assert.True(front.IsSelected);
		Tap(FreeTarget());
		// When the last dancer leaves the line, the polonaise music gives way to Cologne's.
		Assert.False(front.IsDancing);
		Assert.True(Playing("cologne") || Playing("cologne2"));
	}

	[Fact]
	public void A_passenger_with_a_need_waits_at_his_belt_without_taking_his_bag_until_the_need_is_met()
	{
		Unlock("level_0_0");
		UnityEngine.Random.seed = 5;
		StartLevel("Sylt", 2);
		Player p = null;
		Run(() => (p = Passengers().FirstOrDefault(x => x.HasGarbage && x.HasReachedEntry)) != null);
		// The passenger goes to his belt first while he still holds his garbage.
		Send(p, () => Tap(TargetOf(p)), () => p.State == Player.PlayerState.REACHED_PICKUP);
		Run(() => Bags().Any(p.IsWantedLuggage));
		Run(5f);
		// His bag arrived five seconds ago, but he still does not take it.
		Assert.False(p.IsCarryingBag);
		Send(p, () => Tap(Extra("Bin")), () => !p.HasGarbage);
		Send(p, () => Tap(TargetOf(p)), () => p.IsCarryingBag);
	}

	/// <summary>Plays on until the joker bag lies on a belt, and gives it.</summary>
	static GameObject JokerBag()
	{
		GameObject bag = null;
		// Waits until the joker bag's clone exists.
		Run(() => (bag = GameObject.Find("specialbag(Clone)")) != null);
		return bag;
	}

	/// <summary>Taps the joker bag, and plays on until the carnival wagon has driven through both doors.</summary>
	static void Carnival(GameObject bag)
	{
		Tap(bag.transform);
		// The wait ends when the bag is destroyed.
		Run(() => bag == null);
	}

	[Fact]
	public void Belts_stopped_for_the_joker_event_stay_stopped_if_it_ends_while_the_level_is_paused_until_it_goes_on()
	{
		Unlock("airport_5");
		StartLevel("Cologne Bonn", 1);
		GameObject bag = JokerBag();
		Tap(bag.transform);
		// The player leaves the app during the carnival and comes back to the paused level.
		Menu.gameObject.SendMessage("OnApplicationPause", true);
		// A pause and a resume of the app leave the level paused while the event runs out.
		Menu.gameObject.SendMessage("OnApplicationPause", false);
		Run(() => bag == null);
		// The belts stay stopped after the event ends while the level is paused.
		Assert.All(Level.Luggage.Belts, b => Assert.Equal(0f, b.animation["move"].speed));
		Press("PauseGame");
		// Unpausing starts the belts again at speed 2.5.
		Assert.All(Level.Luggage.Belts, b => Assert.Equal(2.5f, b.animation["move"].speed));
	}

	[Fact]
	public void The_clown_leaves_for_good_when_the_joker_event_starts()
	{
		Unlock("airport_5");
		StartLevel("Cologne Bonn", 1);
		GameObject bag = JokerBag();
		Carnival(bag);
		// Until two minutes after the level loaded, no one dances, and the clown keeps heading for
		// the exit.
		Run(() => { Assert.DoesNotContain(Passengers(), p => p.IsDancing); return Time.timeSinceLevelLoad > 120f; });
		Assert.Equal(Level.LevelExit, Clown.GetComponent<AIFollow>().targetposition);
	}

	[Fact]
	public void The_end_of_the_joker_event_refreshes_the_patience_of_those_who_had_lost_it_and_takes_them_off_the_impatient_count()
	{
		Unlock("airport_5");
		StartLevel("Cologne Bonn", 1);
		GameObject bag = JokerBag();
		// Waits until at least one passenger counts in Goal.HaveNumber before the event starts.
		Run(() => Goal.HaveNumber > 0);
		Carnival(bag);
		// The end of the event clears that count.
		Assert.Equal(0, Goal.HaveNumber);
	}

	[Fact]
	public void A_passenger_leaving_as_the_joker_event_ends_walks_on_out_and_his_flight_ends_with_its_last_passenger()
	{
		Unlock("airport_5");
		StartLevel("Cologne Bonn", 1);
		GameObject bag = JokerBag();
		Player first = Next();
		Flight flight = first.MyFlight;
		Meet(first);
		// Sent until he is pre-occupying his target, so he is on his way out when the event
		// starts.
		Send(first, () => Tap(TargetOf(first)), () => first.IsPreOccupying);
		Carnival(bag);
		// He is still alive and leaving after the event, and the wait below lasts until he is
		// gone.
		Assert.True(first != null && first.IsLeaving);
		Run(() => first == null);

		// The others lose patience, so the flight's end loses the level.
		Run(() => Goal.HaveNumber >= 3);
		foreach (Player p in Passengers().Where(p => p.MyFlight == flight))
		{
			// No flight may end the level before all of its passengers are served.
			Assert.False(Level.IsPaused);
			Deliver(p);
		}
		Run(() => ResultShown);
		Assert.NotNull(Find("Lost"));
	}
}
