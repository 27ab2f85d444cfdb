/*
 * Starts a level: makes sure a GlobalManager object exists, asks it for a new level, waits until
 * the level reports it is initialized, then hides the loading screen once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InitLevel : MonoBehaviour {
	private bool m_isinitialized;
	private bool m_showsplash = true;
	/// <summary>
	/// Use this for initialization
	/// </summary>
	IEnumerator Start () {		
		// Creates the GlobalManager object only when none is present in the scene.
		if (GameObject.Find("GlobalManager") == null)
		{			
			GameObject goGM = new GameObject();
			goGM.name = "GlobalManager";
			goGM.AddComponent<GlobalManager>();			
		}		
		
		GlobalManager.NewLevel();
		// Polls once per frame until the level is ready.
		while(!GlobalManager.GetInstance.IsLevelInitialized())
			yield return null;
		
		m_isinitialized = true; 
	}
	private void Update()
	{		
		if (m_isinitialized)
		{
			// The flag makes the loading screen hide on one frame only.
			if (m_showsplash)
			{				
				GlobalManager.GetLevel.LevelMenu.HideLoadingScreen(true);					
				m_showsplash = false;
			}
		}
	}
}
