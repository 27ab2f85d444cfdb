using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player afresh, with no saved progress, and the menu and "load" scenes supplied as the
/// start supplies them.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		MenuScene.Register();
	}

	/// <summary>A new run of the game: everything but what PlayerPrefs saved is gone.</summary>
	protected virtual void Restart()
	{
		Engine.Reset();
		MenuScene.Register();
	}

	/// <summary>Loads the menu as the game starts, and ticks until it is up and the loading screen gone.</summary>
	protected static void BootMenu()
	{
		Engine.LoadScene("menu");
		TickUntil(() => GlobalManager.GetInstance != null && GlobalManager.GetInstance.IsInitialized() && GameObject.Find("LoadingScreen") == null);
	}

	/// <summary>Shows one screen of the menu and hides the others, as the menu's navigation buttons do.</summary>
	protected static void Show(string screen)
	{
		Transform root = Find("BusyBagMenu").transform;
		for (int i = 0; i < root.GetChildCount(); i++)
			root.GetChild(i).gameObject.SetActive(root.GetChild(i).name == screen);
	}

	protected static void TickUntil(Func<bool> done, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames && !done(); i++) Engine.Tick();
		Assert.True(done(), "still waiting after " + maxFrames + " frames");
	}

	protected static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, name + " is not shown");
		return go;
	}
}
