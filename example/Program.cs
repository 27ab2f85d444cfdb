using System;
using UnityEngine;

/// <summary>
/// Starts the game as Unity starts its first scene, the menu, ticks frames until the menu is up, then prints
/// the menu as a screen would show it.
/// </summary>
public static class Program
{
	public static void Main()
	{
		MenuScene.Register();
		Engine.LoadScene("menu");
		for (int frame = 0; frame < 300; frame++)
		{
			if (GlobalManager.GetInstance != null && GlobalManager.GetInstance.IsInitialized() && GameObject.Find("LoadingScreen") == null) break;
			Engine.Tick();
		}
		Print(GameObject.Find("BusyBagMenu").transform, "");
	}

	static void Print(Transform t, string indent)
	{
		GameObject go = t.gameObject;
		string line = indent + go.name + (go.activeInHierarchy ? "" : "  (hidden)");
		UILabel label = go.GetComponent<UILabel>();
		UISprite sprite = go.GetComponent<UISprite>();
		if (label != null) line += "  \"" + label.text + "\"";
		if (sprite != null) line += "  [" + sprite.spriteName + (sprite.alpha == 0f ? ", transparent" : "") + "]";
		Console.WriteLine(line);
		for (int i = 0; i < t.GetChildCount(); i++) Print(t.GetChild(i), indent + "  ");
	}
}
