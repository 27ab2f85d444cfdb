using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuScene;

/// <summary>
/// A level with the hall's visitors: the engineer, the burglar and the cop (each with its model), a repair point
/// before each belt and a door opener in the entry. Arrivals at the repair points, the opener and the exit are sent
/// as Unity's physics would.
/// </summary>
public abstract class HallTest : LevelTest
{
	protected HallTest() { Register(); }

	protected override void Restart()
	{
		base.Restart();
		Register();
	}

	static GameObject[] s_zones;

	static void Register()
	{
		Visitor<Engineer>("engineer", "engineer", "Engineer");
		Visitor<Bugglar>("bugglar", "thief", "Bugglar").transform.position = new Vector3(0f, 2f, -7f);
		Visitor<Cop>("cop", "cop", null).transform.position = new Vector3(0f, 2f, -7f);
		LevelScene.Extras = scene =>
		{
			GameObject opener = Add(null, "EntryOpener");
			opener.transform.position = Find("entry").transform.position;
			opener.AddComponent<DoorOpener>();
			s_zones = Find("Worldmarkers").GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("Repairpoint_"))
				.Select(t => t.gameObject.AddComponent<RepairPoint>().gameObject).Concat(new[] { opener, Find("Level/Worldmarkers/Exit") }).ToArray();
		};
	}

	static GameObject Visitor<T>(string name, string model, string tag) where T : MonoBehaviour
	{
		GameObject go = Prefab("Prefabs/" + name);
		if (tag != null)
		{
			go.tag = tag;
			go.AddComponent<BoxCollider>();
		}
		AIFollow walker = go.AddComponent<AIFollow>();
		typeof(T).GetField("m_aifollow").SetValue(go.AddComponent<T>(), walker);
		Prefab("Prefabs/Models/" + model).AddComponent<Animator>();
		return go;
	}

	/// <summary>Starts Savonlinna's first level, the one with the burglar, open once Sylt is done.</summary>
	protected static void StartSavonlinna(params TutorialType[] unseen)
	{
		PlayerPrefs.SetInt("level_0_2", 1);
		StartLevel("Savonlinna", 1, unseen);
	}

	protected static GameObject Burglar { get { return GameObject.Find("bugglar(Clone)"); } }
	protected static GameObject Engineer { get { return GameObject.Find("engineer(Clone)"); } }
	protected static GameObject Cop { get { return GameObject.Find("cop(Clone)"); } }

	/// <summary>Plays on as Play does, with the visitors' arrivals and everyone's at the door opener.</summary>
	protected static void Walk(Func<bool> done, float seconds = 240f)
	{
		Play(() => { Arrivals(); return done(); }, seconds);
	}

	static void Arrivals()
	{
		if (Level.Players == null) return;
		GameObject[] visitors = new[] { Engineer, Burglar }.Where(g => g != null).ToArray();
		Cross(visitors.Concat(Passengers().Select(p => p.gameObject)), s_zones.Where(z => z != null).ToArray(), zone => zone.GetComponent<DoorOpener>() != null);
	}
}

public class EventTests : HallTest
{
	/// <summary>Whether a button's background goes off and on again within a second and a half.</summary>
	static bool Blinks(GameObject button)
	{
		UISprite background = button.GetComponentInChildren<UISprite>();
		List<float> seen = new List<float>();
		Walk(() => { seen.Add(background.alpha); return seen.Count >= 45; });
		return seen.Contains(0f) && seen.Contains(1f);
	}

	[Fact]
	public void A_jam_stops_a_belt_and_blinks_the_repair_button_and_the_engineer_called_repairs_it_and_a_level_without_events_starts_none()
	{
		StartLevel("Sylt", 3, TutorialType.TUT_JAM_BELT);
		Walk(() => Menu.m_repair.activeSelf);
		Assert.Equal("A belt is jammed! Call the engineer to repair it.", Menu.m_lbltutorial.text);
		Assert.True(Level.IsPaused);
		Press("HideTutorial");
		Belt jammed = Level.Luggage.Belts.Single(b => b.IsJammed), other = Level.Luggage.Belts.Single(b => !b.IsJammed);
		RepairLight light = jammed.GetComponentInChildren<RepairLight>();
		Assert.Equal(0f, jammed.animation["move"].speed);
		Assert.Equal(2f, other.animation["move"].speed);
		Assert.Same(light.m_jammed, light.m_bulb.renderer.material);
		Assert.True(light.m_glow.activeSelf);
		Assert.True(Blinks(Menu.m_repair));

		Press("CallEngineer");
		Play(0.1f);
		Assert.Equal(1f, Menu.m_repairsprite.alpha);
		Assert.False(Menu.m_repair.collider.enabled);
		Assert.NotNull(Engineer);
		GameObject point = Find("Repairpoint_" + jammed.Name);
		float arrived = 0f;
		Walk(() => { if (arrived == 0f && Inside(Engineer, point)) arrived = Time.time; return !Menu.m_repair.activeSelf; });
		Assert.InRange(Time.time - arrived, 3.9f, 4.2f);
		Assert.Equal(2f, jammed.animation["move"].speed);
		Assert.Same(light.m_normal, light.m_bulb.renderer.material);
		Assert.False(light.m_glow.activeSelf);
		Assert.False(Level.Events.IsEventRunning);
		Assert.Equal(Level.LevelExit, Engineer.GetComponent<AIFollow>().targetposition);

		Restart();
		StartLevel("Sylt", 1);
		Walk(() => Time.timeSinceLevelLoad > 90f);
		Assert.False(Menu.m_repair.activeSelf || Menu.m_cop.activeSelf || Burglar != null || Level.Events.IsEventRunning);
	}

	[Fact]
	public void A_burglar_robs_a_passenger_of_his_patience_and_the_cop_called_catches_him_and_gives_it_back()
	{
		// Under this seed the burglar robs a passenger far enough from the exit for the cop to reach him.
		UnityEngine.Random.seed = 3;
		StartSavonlinna();
		Walk(() => Menu.m_cop.activeSelf);
		Play(0.1f);
		Player robbed = Passengers().Single(p => Bar(p) == 0f);
		Assert.True(Blinks(Menu.m_cop));
		Press("CallCop");
		Play(0.1f);
		Assert.False(Blinks(Menu.m_cop));
		Assert.False(Menu.m_cop.collider.enabled);
		Assert.NotNull(Cop);
		Walk(() => !Level.Events.IsEventRunning);
		Assert.False(Menu.m_cop.activeSelf);
		Play(0.1f);
		Assert.True(Bar(robbed) > 0f);
		Walk(() => Burglar == null);
	}

	[Fact]
	public void A_burglar_not_caught_leaves_through_the_exit_and_his_victim_stays_without_patience()
	{
		StartSavonlinna();
		Walk(() => Menu.m_cop.activeSelf);
		Play(0.1f);
		Player robbed = Passengers().Single(p => Bar(p) == 0f);
		Walk(() => !Menu.m_cop.activeSelf);
		// The player taps the cop button in the frame the burglar goes out: the cop finds no one and leaves.
		Press("CallCop");
		Play(0.5f);
		Assert.True(Burglar == null);
		Assert.Equal(Level.LevelExit, Cop.GetComponent<AIFollow>().targetposition);
		Assert.False(Menu.m_cop.activeSelf);
		Walk(() => Time.timeSinceLevelLoad > 80f);
		Assert.Equal(0f, Bar(robbed));
	}

	[Fact]
	public void A_burglar_on_his_way_out_keeps_leaving_after_a_pause_and_robs_no_one_again()
	{
		StartSavonlinna();
		Walk(() => Menu.m_cop.activeSelf);
		Press("PauseGame");
		Play(0.1f);
		Press("PauseGame");
		float resumed = Time.time;
		Walk(() => { Assert.Equal(Level.LevelExit, Burglar.GetComponent<AIFollow>().targetposition); return Time.time > resumed + 1f; });
		Press("CallCop");
		Play(0.1f);
		Assert.False(Blinks(Menu.m_cop));
	}

	[Fact]
	public void A_burglar_whose_passenger_left_before_he_reached_him_robs_another()
	{
		// The player sends each passenger to his free belt as he comes in. Under this seed the burglar first heads
		// for one on his way out, who leaves before he is reached.
		UnityEngine.Random.seed = 43;
		StartSavonlinna();
		while (!Menu.m_cop.activeSelf)
		{
			Player next = null;
			Walk(() => Menu.m_cop.activeSelf || (!Level.IsPaused && (next = Passengers().FirstOrDefault(p => p.HasReachedEntry && !p.IsLeaving
				&& !p.IsPreOccupying && !p.IsCarryingBag && !TargetOf(p).PreOccupied && InSight(p))) != null), 60f);
			if (next == null) break;
			Tap(next);
			Tap(TargetOf(next));
		}
	}

	[Fact]
	public void After_a_burglar_got_away_the_levels_next_event_comes()
	{
		UnityEngine.Random.seed = 3;
		PlayerPrefs.SetInt("level_2_0", 1);
		StartLevel("Phi Phi Island", 1);
		Walk(() => Burglar != null || Menu.m_repair.activeSelf);
		Assert.False(Menu.m_repair.activeSelf);
		Walk(() => Burglar == null);
		Walk(() => Menu.m_repair.activeSelf, 100f);
	}

	[Fact]
	public void Speedup_makes_the_engineer_walk_faster()
	{
		StartLevel("Sylt", 3);
		Walk(() => Menu.m_repair.activeSelf);
		Press("CallEngineer");
		Play(0.1f);
		float walk = Engineer.GetComponent<AIFollow>().speed;
		Press("Speedup");
		Assert.Equal(2 * walk, Engineer.GetComponent<AIFollow>().speed);
	}

	[Fact]
	public void The_burglar_tutorial_shows_4_seconds_after_a_burglar_came_in()
	{
		StartSavonlinna(TutorialType.TUT_FIRST_BUGGLAR);
		Walk(() => Burglar != null);
		float came = Time.time;
		Walk(() => GameObject.Find("Tutorial") != null, 5f);
		Assert.InRange(Time.time - came, 3.9f, 4.1f);
		Assert.Equal("A thief is stealing bags! Call the police.", Menu.m_lbltutorial.text);
		Assert.True(Level.IsPaused);
	}

	[Fact]
	public void The_entrance_a_burglar_walked_through_closes_behind_him()
	{
		StartSavonlinna();
		GameObject opener = Find("EntryOpener"), burglar = null;
		Walk(() => (burglar = burglar ?? (Burglar != null && Inside(Burglar, opener) ? Burglar : null)) != null
			&& !Inside(burglar, opener) && !Passengers().Any(p => Inside(p.gameObject, opener)));
		Assert.Equal(-1f, Find("entry").animation["move"].speed);
	}
}
