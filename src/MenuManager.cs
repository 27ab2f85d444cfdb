/*
 * Drives the NGUI main menu. Start picks resolution-specific atlases and fonts, loads options from
 * PlayerPrefs, finds its widgets by name and builds the airport and shop grids from SaveManager
 * data. An airport button leads through GoToLevel to a grid of level buttons locked by which
 * levels are finished, and SwitchToAirport tears that grid down. Purchases and restores show a
 * waiting popup, listen on ShopManager's static events and rebuild the airport grid on success.
 * GlobalManager must already hold the other managers when Start runs.
 */
using UnityEngine;
using System.Collections;

public class MenuManager : MonoBehaviour {

	private GameObject m_popup;
	private Localization m_localization;
	private GameObject m_shopgrid;
	private GameObject m_airportgrid;
	private GameObject m_levelgrid;
	private GameObject m_levelmenu;
	private GameObject m_airportmenu;
	private GameObject m_main;
	private GameObject m_options;

	public GameObject test;
	public bool m_initialized = false;
	
	private UISlider m_sfxslider;
	private UISlider m_musicslider;
	private UISprite m_sfxsprite;
	private UISprite m_musicsprite;
	private UICheckbox m_autohide;
	
	/// <summary>
	/// These are pending option values: the sliders and checkbox change them at once, but they
	/// reach PlayerPrefs only in SaveOptions.
	/// </summary>
	private float m_currentmusicvalue;
	private float m_currentsfxvalue;
	private bool  m_currentautohide;

	
	private UILabel m_levelcountry;
	private UILabel m_levelairportname;
	private UILabel m_leveliata;
	private UILabel m_levelcoords;
	private UILabel m_levelinfo;
	private UISprite m_levelimage;
	
	public UIAtlas m_reference;
	public UIAtlas m_reference2;
	public UIFont m_fontreference;
	public UIFont m_fontreference2;
	
	public GameObject m_gamecenterpopup;
	public GameObject m_berlinpopup;
	public GameObject m_redeemcode;
	public GameObject m_shopbutton;
	// Use this for initialization

	void Start () {

		GameObject newAtlas;
		GameObject newAtlas2;
		GameObject newFont;
		GameObject newFont2;
		// Screen size picks the asset set. A screen 1536 high takes the UHD branch. One 640 high
		// and 1136 wide reaches the second branch through its width. A 320x480 screen matches
		// neither and loads SD.
		if(Screen.height >= 1500)
		{
			newAtlas = Resources.Load("Textures_Fonts/Master_UHDA") as GameObject;
			newAtlas2 = Resources.Load("Textures_Fonts/Master2_UHDA") as GameObject;
			newFont2 = Resources.Load("Textures_Fonts/fonts/UHD_BlackA") as GameObject;
			newFont = Resources.Load("Textures_Fonts/fonts/UHD_WhiteA") as GameObject;
		}
		else if((Screen.height >= 768 && Screen.height < 1500) || (Screen.width >= 1024 && Screen.width < 2048) )
		{
			newAtlas = Resources.Load("Textures_Fonts/Master_HDA") as GameObject;
			newAtlas2 = Resources.Load("Textures_Fonts/Master2_HDA") as GameObject;
			newFont2 = Resources.Load("Textures_Fonts/fonts/HD_BlackA") as GameObject;
			newFont = Resources.Load("Textures_Fonts/fonts/HD_WhiteA") as GameObject;
		}
		else
		{
			newAtlas = Resources.Load("Textures_Fonts/Master_SDA") as GameObject;
			newAtlas2 = Resources.Load("Textures_Fonts/Master2_SDA") as GameObject;
			newFont = Resources.Load("Textures_Fonts/fonts/SD_WhiteA") as GameObject;
			newFont2 = Resources.Load("Textures_Fonts/fonts/SD_BlackA") as GameObject;
		}
		
		m_gamecenterpopup = GameObject.Find("GCPopup");
		m_gamecenterpopup.SetActive(false);
		m_main = GameObject.Find("MainMenu");
		// Widgets built on the reference atlases and fonts draw from these replacements, so the
		// choice above applies to the whole menu.
		m_reference.replacement = newAtlas.GetComponent<UIAtlas>();
		m_reference2.replacement = newAtlas2.GetComponent<UIAtlas>();
		m_fontreference.replacement = newFont.GetComponent<UIFont>();
		m_fontreference2.replacement = newFont2.GetComponent<UIFont>();
		
		m_currentsfxvalue = PlayerPrefs.GetFloat("sfxvolume",1.0f);
		m_currentmusicvalue = PlayerPrefs.GetFloat("musicvolume",1.0f);
		m_currentautohide = PlayerPrefs.GetInt("autohide", 1) == 1;
		m_musicslider = GameObject.Find("Slider_music").GetComponent<UISlider>();
		m_sfxslider = GameObject.Find("Slider_sfx").GetComponent<UISlider>();
		m_sfxsprite = GameObject.Find("SFXSprite").GetComponent<UISprite>();
		m_musicsprite = GameObject.Find ("MusicSprite").GetComponent<UISprite>();
		m_autohide = GameObject.Find ("Hideme_Checkbox").GetComponent<UICheckbox>();
		m_autohide.isChecked = m_currentautohide;
		m_musicslider.sliderValue = m_currentmusicvalue;
		m_sfxslider.sliderValue = m_currentsfxvalue;

		// Only the OFF sprite is set here; a nonzero stored value leaves the sprite as the scene
		// has it.
		if(m_currentsfxvalue == 0)
		{
			m_sfxsprite.spriteName = "soundOFF";
		}
		if(m_currentmusicvalue == 0)
		{
			m_musicsprite.spriteName = "musicOFF";
		}
		
		// GameObject.Find returns only active objects, so each lookup here comes before the
		// SetActive(false) that hides its target; moving a hide above its Find makes that Find
		// return null.
		m_popup = GameObject.Find("Popup");
		m_options = GameObject.Find("OptionScreen");
		m_options.SetActive(false);
		ClosePopup();
		m_shopgrid = GameObject.Find("ShopGrid");
		m_airportgrid = GameObject.Find("AirportGrid");
		m_levelgrid = GameObject.Find("LevelSelectionGrid");
		m_localization = Localization.instance;
		m_levelmenu = GameObject.Find("LevelMenu");
		m_levelairportname = GameObject.Find("AirportName").GetComponent<UILabel>();
		m_levelcountry = GameObject.Find ("AirportLand").GetComponent<UILabel>();
		m_leveliata = GameObject.Find ("AirportIATA").GetComponent<UILabel>();
		m_levelcoords = GameObject.Find ("AirportCoords").GetComponent<UILabel>();
		m_levelinfo = GameObject.Find ("AirportInfo").GetComponent<UILabel>();
		m_levelimage = GameObject.Find ("AirportImage").GetComponent<UISprite>();
		m_airportmenu = GameObject.Find ("AirportMenu");
		m_levelmenu.SetActive(false);
		GameObject.Find("HighscoreMenu").SetActive(false);
		BuildAirportItems();
		BuildShopItems(true);
		
		// A non-empty notice adds the notice prefab under the airport menu, matching
		// InitmenuManager, which opens that menu in this case.
		if(!string.IsNullOrEmpty(GlobalManager.GetSavemanager.CurrentNotice))
		{
			GameObject res = Resources.Load("Prefabs/Menu/Notice") as GameObject;
			NGUITools.AddChild(m_airportmenu, res);
		}
	}
	
	/// <summary>
	/// Runs when the component is disabled or destroyed, as in GlobalManager.CreateLevel, so the
	/// reference atlases and fonts stop pointing at the sets loaded in Start.
	/// </summary>
	void OnDisable()
	{
		m_reference.replacement = null;
		m_reference2.replacement = null;
		m_fontreference.replacement = null;
		m_fontreference2.replacement = null;
	}
	

	
	/// <summary>
	/// Applies the volume at once. A value of 0 shows the OFF sprite and any other value the ON
	/// sprite, then MakePixelPerfect resizes the widget. The null check lets this run before Start
	/// has found the sprite.
	/// </summary>
	public void OnMusicChange(float step)
	{
		m_currentmusicvalue = step;
		GlobalManager.GetSoundManager.SetMusicVolume(step);
		if(m_musicsprite != null)
		{
			if(step == 0)
			{
				m_musicsprite.spriteName = "musicOFF";
			}
			else
			{
				m_musicsprite.spriteName = "musicON";
			}
			m_musicsprite.MakePixelPerfect();
		}
	}
	
	public void OnSFXChange(float step)
	{
		m_currentsfxvalue = step;
		GlobalManager.GetSoundManager.SetSFXVolume(step);
		if(m_sfxsprite != null)
		{
			if(step == 0)
			{
				m_sfxsprite.spriteName = "soundOFF";
			}
			else
			{
				m_sfxsprite.spriteName = "soundON";
			}
			m_sfxsprite.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// Autohide is stored as 1 or 0 to match the GetInt read in Start.
	/// </summary>
	public void SaveOptions()
	{
		PlayerPrefs.SetFloat("sfxvolume",m_currentsfxvalue);
		PlayerPrefs.SetFloat("musicvolume",m_currentmusicvalue);
		PlayerPrefs.SetInt("autohide",m_currentautohide ? 1 : 0);
	}
	
	public void OnHideMe(bool check)
	{
		m_currentautohide = check;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// The menu is switched on during the rebuild because GetComponentsInChildren without
	/// includeInactive skips inactive objects, which would leave old buttons in place. The grid's
	/// own transform is among the results, hence the check below.
	/// </summary>
	private void BuildAirportItems()
	{
		m_airportmenu.SetActive(true);
		
		foreach(Transform child in m_airportgrid.GetComponentsInChildren<Transform>())
		{
			if(child != m_airportgrid.transform)
			{
				Destroy(child.gameObject);
			}
		}
		
		for(int i = 0; i < GlobalManager.GetSavemanager.GetAirportCount(); i++)
		{
			if(GlobalManager.GetSavemanager.GetAirport(i).available)
			{
				// Save ids are 1-based strings, so the button gets a 0-based index: id "3" becomes
				// 2.
				BuildScrollItem(m_airportgrid,GlobalManager.GetSavemanager.GetAirport(i).name,System.Convert.ToInt32(GlobalManager.GetSavemanager.GetAirport(i).id)-1,ButtonType.AIRPORT);
			}
		}	
		
		m_airportgrid.GetComponent<UIGrid>().repositionNow = true;
		// The redeem-code field stays visible only when the carrier name matches and airport index
		// 5 is still unavailable.
		if(Carrier.GetCarrierName() != "Telekom.de" || GlobalManager.GetSavemanager.GetAirport(5).available)
		{
			m_redeemcode.SetActive(false);
		}
		m_airportmenu.SetActive(false);
	}
	
	/// <summary>
	/// Lists every unavailable airport, plus the one with id "6" whether it is available or not.
	/// With hide true, ShopMenu is found while still active and then hidden, and m_initialized is
	/// set once this build ends.
	/// </summary>
	private void BuildShopItems(bool hide)
	{
		for(int i = 0; i < GlobalManager.GetSavemanager.GetAirportCount(); i ++)
		{
			if(GlobalManager.GetSavemanager.GetAirport(i).available && GlobalManager.GetSavemanager.GetAirport(i).id != "6")
			{
				continue;
			}
			BuildScrollItem(m_shopgrid,GlobalManager.GetSavemanager.GetAirport(i).name,System.Convert.ToInt32(GlobalManager.GetSavemanager.GetAirport(i).id)-1,ButtonType.SHOP);
		}
		m_shopgrid.GetComponent<UIGrid>().repositionNow = true;
		if(hide)
		{
			GameObject.Find("ShopMenu").SetActive(false);
		}
		m_initialized = true;
	}
	
	/// <summary>
	/// Here id is a 0-based airport index, while the localization keys and sprite use the 1-based
	/// number: id 2 reads "airport_3_country" and shows "airport_3".
	/// </summary>
	public void GoToLevel(int id)
	{	
		SwitchToLevel();
		BuildLevelItems(id);
		m_levelairportname.text = GlobalManager.GetSavemanager.GetAirport(id).name;
		int airportid = id + 1;
		m_levelcountry.text = m_localization.Get("airport_" + airportid + "_country");
		m_leveliata.text = m_localization.Get("airport_" + airportid + "_iata");
		m_levelcoords.text = m_localization.Get("airport_" + airportid + "_coords");
		m_levelinfo.text = m_localization.Get("airport_" + airportid + "_info");
		m_levelimage.spriteName = "airport_"+ airportid;
		NGUITools.AddWidgetCollider(m_levelinfo.gameObject);
	}
	
	private void BuildLevelItems(int airportid)
	{
		// Level buttons are numbered from 1 and appended to the grid, so SwitchToAirport must
		// clear it before the next call.
		for(int i = 1; i <= GlobalManager.GetSavemanager.GetLevelCount(airportid); i++)
		{
			BuildScrollItem(m_levelgrid, i.ToString(), i ,ButtonType.LEVEL);
		}
		m_levelgrid.GetComponent<UIGrid>().repositionNow = true;
	}
	
	private void SwitchToLevel()
	{
		m_airportmenu.SetActive(false);
		m_levelmenu.SetActive(true);
	}
	
	/// <summary>
	/// Undoes GoToLevel: it destroys the level buttons, removes the collider added to the info
	/// label and scrolls the info panel back to its start.
	/// </summary>
	public void SwitchToAirport()
	{
		foreach(Transform child in m_levelgrid.GetComponentsInChildren<Transform>())
		{
			if(child != m_levelgrid.transform)
			{
				Destroy(child.gameObject);
			}
		}
		Destroy(m_levelinfo.GetComponent<BoxCollider>());
		m_levelinfo.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
	}

	
	/// <summary>
	/// SetBuyState subscribes before RedeemCode runs, so a response raised during that call still
	/// reaches OnShopResponse.
	/// </summary>
	private void OnSubmit()
	{
		SetBuyState();
		GlobalManager.GetSavemanager.CurrentAirport = 5;
		GlobalManager.GetShopmanager.RedeemCode(m_redeemcode.GetComponent<UIInput>().text);
	}
	
	private void OnRestore()
	{
		SetRestoreState();
		GlobalManager.GetSavemanager.CurrentAirport = 5;
	}
	
	/// <summary>
	/// Airport and shop entries share one prefab, while level entries use another, scaled to 0.8
	/// and given a collider. The first UIButtonAirport found, counting inactive ones, receives the
	/// type and id.
	/// </summary>
	private void BuildScrollItem(GameObject parent, string text, int id, ButtonType type)
	{
		GameObject newObject;
		if(type == ButtonType.AIRPORT || type == ButtonType.SHOP)
		{
			GameObject prefab = Resources.Load("Prefabs/menu/AirportButton") as GameObject;
			newObject = NGUITools.AddChild(parent,prefab);
		}
		else // level button handling
		{
		
			GameObject prefab = Resources.Load("Prefabs/menu/LevelButton") as GameObject;
			newObject = NGUITools.AddChild(parent,prefab);
			newObject.transform.localScale = new Vector3(0.8f,0.8f,1.0f);
			NGUITools.AddWidgetCollider(newObject);
		}
		
		newObject.GetComponentsInChildren<UIButtonAirport>(true)[0].Type = type;
		newObject.GetComponentsInChildren<UIButtonAirport>(true)[0].Id = id;

		if (type == ButtonType.LEVEL)
		{
            // Level ids are 1-based. Id 7 shows "bb_select__0007_hardcase.7" and reads its own
            // state from GetLevel(6). It is dimmed to 0.4 and loses its collider while GetLevel(5)
            // is unfinished, so level 1 is never locked.
            newObject.GetComponentsInChildren<UISprite>(true)[1].spriteName = "bb_select__" + id.ToString("D4") + "_hardcase." + id.ToString();
			if(GlobalManager.GetSavemanager.GetLevel(id-1).finished == false)
			{
				newObject.GetComponentsInChildren<UISprite>(true)[0].alpha = 0.0f;
			}
			if(id != 1)
			{
				if(GlobalManager.GetSavemanager.GetLevel(id-2).finished == false)
				{

					newObject.GetComponentsInChildren<UISprite>(true)[1].alpha = 0.4f;
					Destroy(newObject.collider);
				}
			}
		}
		else
		{
			// Airport index id is locked while the last level of airport id-1 is unfinished and
			// the airport is not special. Index 0 and shop buttons skip this check.
			if(type == ButtonType.AIRPORT && id != 0)
			{
				if(GlobalManager.GetSavemanager.GetLevel(id-1,GlobalManager.GetSavemanager.GetLevelCount(id-1)-1).finished == false)
				{
					if(GlobalManager.GetSavemanager.GetAirport(id).special == false)
					{
						newObject.GetComponentsInChildren<UIButtonAirport>(true)[0].m_lock.alpha = 1.0f;
						newObject.GetComponentsInChildren<UIButtonAirport>(true)[0].Inactive = true;
					}
				}
			}
			newObject.GetComponentsInChildren<UILabel>(true)[0].text = text;
		}
	}
	
	/// <summary>
	/// The current menu is hidden even when the scene has no loading screen.
	/// </summary>
	public void ShowLoadingScreen(GameObject currentmenu)
	{
		currentmenu.SetActive(false);
		if(GlobalManager.GOLoadingScreen != null)
		{
        	GlobalManager.GOLoadingScreen.SetActive(true);
		}
	}
	
	/// <summary>
	/// Waits one frame first; any other name leaves the menus as they are and only hides the
	/// loading screen.
	/// </summary>
	public IEnumerator HideLoadingScreen(string goname)
	{
		yield return null;
		if(goname == "MainMenu")
		{
			m_main.SetActive(true);
		}
		else if(goname == "AirportMenu")
		{
			m_airportmenu.SetActive(true);
			m_main.SetActive(false);
		}
		
		if(GlobalManager.GOLoadingScreen != null)
		{
			GlobalManager.GOLoadingScreen.SetActive(false);
		}
	}
	
	private void MoveItemFromShopToAirport()
	{
		BuildAirportItems();
	}
	
	
	#region popups
	
	#region generic
	/// <summary>
	/// The OK action is a method name string plus this object's name, so the compiler does not
	/// catch a renamed StopBuyState or StopRestoreState.
	/// </summary>
	private void OpenPopup(string text, string okfunction)
	{
		m_popup.GetComponent<Popup>().SetText(text);
		m_popup.GetComponent<Popup>().SetFunction(okfunction);
		m_popup.GetComponent<Popup>().SetTarget(name);
		m_popup.SetActive(true);
	}
	
	private void ClosePopup()
	{
		m_popup.SetActive(false);
	}
	#endregion
	
	#region ShopManager
	public void SetBuyState()
	{
		OpenPopup("Waiting...", string.Empty);
		ShopManager.OnShopResponse += OnShopResponse;
	}

	/// <summary>
	/// The handler is attached before Restore runs, so a response raised during that call is not
	/// missed.
	/// </summary>
	public void SetRestoreState()
	{
		OpenPopup("Waiting...",string.Empty);
		ShopManager.OnRestoreResponse += OnRestoreResponse;
		GlobalManager.GetShopmanager.Restore();
	}
	
	public void StopBuyState()
	{
		ClosePopup();
	}
	
	public void StopRestoreState()
	{
		ClosePopup();
	}
		
	/// <summary>
	/// Unsubscribes first, then reopens the popup with the result, rebuilding the airport grid on
	/// success so a restored airport appears there.
	/// </summary>
	private void OnRestoreResponse(bool success, string message)
	{
		ShopManager.OnRestoreResponse -= OnRestoreResponse;
		
		string text;
		
		string okStop = "StopRestoreState";
		
		if(success)
		{
			text = "Success";
			
			MoveItemFromShopToAirport();
		}
		else
		{
			text = message;
		}
		OpenPopup(text,okStop);

	}
	
	private void OnShopResponse(bool success, string message)
	{
		ShopManager.OnShopResponse -= OnShopResponse;
		
		string text;
		
		string okStop = "StopBuyState";
		
		if(success)
		{
			text = "Success";
			
			MoveItemFromShopToAirport();
		}
		else
		{
			text = message;
		}
		OpenPopup(text,okStop);
		
	}
	
	#endregion

	#endregion
		
	#region GC
	private void ShowGCPopup()
	{
		m_gamecenterpopup.SetActive(true);
	}
	
	public void HideGCPopup()
	{
		m_gamecenterpopup.SetActive(false);
	}
	#endregion
	
	/// <summary>
	/// Does nothing unless GetGree reports GreeAvailable; OpenHighscore follows the same rule.
	/// </summary>
	public void OpenAchievements()
	{
		if(GlobalManager.GetGree.GreeAvailable)
		{
			GlobalManager.GetGree.ShowAchievements();
		}
	}
	
	public void OpenHighscore()
	{
		if(GlobalManager.GetGree.GreeAvailable)
		{
			GlobalManager.GetGree.ShowScores();
		}
	}
	
	public void OpenBerlinPopup()
	{
		m_berlinpopup.SetActive(true);
	}
	
	public void CloseBerlinPopup()
	{
		m_berlinpopup.SetActive(false);
	}
}
