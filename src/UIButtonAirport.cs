using UnityEngine;
using System.Collections;

/// <summary>
/// An airport, shop or level button of the menu; MenuManager.BuildScrollItem sets its type and id.
/// </summary>
public class UIButtonAirport : MonoBehaviour
{
	public ButtonType Type { get; set; }
	public int Id { get; set; }
	public UISprite m_lock;
	public bool Inactive { get; set; }
	
	void OnClick()
	{
		switch(Type)
		{
		case ButtonType.AIRPORT:
			// A locked airport ignores the tap.
			if(!Inactive)
			{
				GlobalManager.GetSavemanager.CurrentAirport = Id;
				GlobalManager.GetMenu.GoToLevel(Id);
			}
			break;
		case ButtonType.SHOP:
			GlobalManager.GetShopmanager.BuyAirport(Id);
			break;
		case ButtonType.LEVEL:
			// Level buttons count from 1, CurrentLevel from 0. The "load" scene goes on to
			// SceneToLoad, which LevelManager also uses as the level's scene name.
			GlobalManager.GetSavemanager.CurrentLevel = Id - 1;
			GlobalManager.SceneToLoad = GlobalManager.GetSavemanager.GetLevel().scenename;
			GlobalManager.GetMenu.ShowLoadingScreen(GameObject.Find("LevelMenu"));
			Application.LoadLevelAsync("load");
			break;
		}
	}
}
