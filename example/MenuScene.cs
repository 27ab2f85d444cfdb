using UnityEngine;

/// <summary>
/// The host's part of the menu and "load" scenes: the objects the menu scripts find by name, with only the
/// components they get, and the assets they load. Art is blank. The tests build the menu the same way.
/// </summary>
public static class MenuScene
{
	public static void Register()
	{
		RegisterAssets();
		Engine.AddScene("menu", Build);
		Engine.AddScene("load", () => Add<InitLoad>(null, "Load"));
	}

	public static GameObject Add(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Add(parent, name).AddComponent<T>();
	}

	public static GameObject Prefab(string path)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Engine.RegisterAsset(path, go);
		return go;
	}

	static void RegisterAssets()
	{
		foreach (string name in new[] { "Master_HDA", "Master2_HDA", "Master", "Master2" })
			Prefab("Textures_Fonts/" + name).AddComponent<UIAtlas>();
		foreach (string name in new[] { "HD_BlackA", "HD_WhiteA", "White", "Black" })
			Prefab("Textures_Fonts/fonts/" + name).AddComponent<UIFont>();
		Prefab("Prefabs/Plugins/IABAndroidEventListener");
		Prefab("Prefabs/Plugins/IABAndroidManager").AddComponent<IABAndroidManager>();
		Add<UILabel>(Prefab("Prefabs/Menu/Notice"), "Label");
		foreach (string clip in new[] { "title", "title2" })
			Engine.RegisterAsset("Music/" + clip, new AudioClip());

		// The first label carries the airport's name; the lock shows on a locked airport.
		GameObject airport = Prefab("Prefabs/menu/AirportButton");
		airport.AddComponent<BoxCollider>();
		Add<UILabel>(airport, "Label");
		UISprite lockSprite = Add<UISprite>(airport, "Lock");
		lockSprite.spriteName = "lock";
		lockSprite.alpha = 0f;
		airport.AddComponent<UIButtonAirport>().m_lock = lockSprite;

		// The first sprite marks a finished level, the second is the level's picture.
		GameObject level = Prefab("Prefabs/menu/LevelButton");
		level.AddComponent<UIButtonAirport>();
		Add<UISprite>(level, "Finished");
		Add<UISprite>(level, "Picture");
	}

	static void Build()
	{
		GameObject boot = Add(null, "Init");
		boot.AddComponent<InitManager>();
		boot.AddComponent<InitmenuManager>();

		GameObject root = Add(null, "BusyBagMenu");
		GameObject main = Add(root, "MainMenu");
		Add(main, "Title");

		GameObject airports = Add(root, "AirportMenu");
		Add<UIGrid>(airports, "AirportGrid");

		GameObject levels = Add(root, "LevelMenu");
		Add<UIGrid>(levels, "LevelSelectionGrid");
		Add<UILabel>(levels, "AirportName");
		Add<UILabel>(levels, "AirportLand");
		Add<UILabel>(levels, "AirportIATA");
		Add<UILabel>(levels, "AirportCoords");
		Add<UILabel>(Add<UIDraggablePanel>(levels, "InfoPanel").gameObject, "AirportInfo");
		Add<UISprite>(levels, "AirportImage");

		GameObject shop = Add(root, "ShopMenu");
		Add<UIGrid>(shop, "ShopGrid");
		GameObject code = Add(shop, "RedeemCode");
		code.AddComponent<UIInput>();
		Add(root, "HighscoreMenu");

		GameObject options = Add(root, "OptionScreen");
		Add<UISlider>(options, "Slider_music");
		Add<UISlider>(options, "Slider_sfx");
		Add<UISprite>(options, "MusicSprite").spriteName = "musicON";
		Add<UISprite>(options, "SFXSprite").spriteName = "soundON";
		Add<UICheckbox>(options, "Hideme_Checkbox");

		// The popup's first child is its text, the second its OK button; a tap reaches the popup itself.
		GameObject popup = Add(root, "Popup");
		popup.AddComponent<BoxCollider>();
		Add<UILabel>(popup, "Text");
		Add<UILabel>(popup, "OK").text = "OK";
		popup.AddComponent<Popup>();

		Add(root, "GCPopup");
		GameObject berlin = Add(root, "BerlinPopup");
		berlin.SetActive(false);
		Add(root, "LoadingScreen");

		MenuManager menu = root.AddComponent<MenuManager>();
		menu.m_reference = ((GameObject)Resources.Load("Textures_Fonts/Master")).GetComponent<UIAtlas>();
		menu.m_reference2 = ((GameObject)Resources.Load("Textures_Fonts/Master2")).GetComponent<UIAtlas>();
		menu.m_fontreference = ((GameObject)Resources.Load("Textures_Fonts/fonts/White")).GetComponent<UIFont>();
		menu.m_fontreference2 = ((GameObject)Resources.Load("Textures_Fonts/fonts/Black")).GetComponent<UIFont>();
		menu.m_berlinpopup = berlin;
		menu.m_redeemcode = code;
		menu.enabled = false;
	}
}
