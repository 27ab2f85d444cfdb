/*
 * Boots the menu scene and checks its first state, then reloads the menu through the load scene
 * and checks that the same manager object carries over.
 */
using UnityEngine;
using Xunit;

/// <summary>The start: the menu scene boots as Unity loads it, and the "load" scene carries the game on.</summary>
public class StartTests : GameTest
{
	[Fact]
	public void The_menu_boots_to_the_main_menu_with_the_title_music()
	{
		BootMenu();
		Assert.True(Find("MainMenu").activeInHierarchy);
		Assert.Null(GameObject.Find("AirportMenu"));
		// The first source under the manager, inactive ones included, is the one playing the title
		// music.
		AudioSource music = Find("GlobalManager").GetComponentsInChildren<AudioSource>(true)[0];
		Assert.True(music.isPlaying);
		Assert.Equal("title2", music.clip.name);
	}

	[Fact]
	public void Loading_the_load_scene_with_menu_to_load_brings_the_menu_back_with_the_same_managers()
	{
		BootMenu();
		GlobalManager manager = GlobalManager.GetInstance;
		GlobalManager.SceneToLoad = "menu";
		Application.LoadLevelAsync("load");
		Engine.Tick(3);
		// GetMenu can still be null just after the scene switch; waiting for m_initialized keeps
		// the MainMenu check from running before the reloaded menu has set itself up.
		TickUntil(() => Application.loadedLevelName == "menu" && GlobalManager.GetMenu != null && GlobalManager.GetMenu.m_initialized);
		Assert.Same(manager, GlobalManager.GetInstance);
		Assert.Same(manager.gameObject, GameObject.Find("GlobalManager"));
		Assert.True(Find("MainMenu").activeInHierarchy);
	}
}
