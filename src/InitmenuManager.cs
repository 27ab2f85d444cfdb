/*
 * Starts menu setup through GlobalManager.NewMenu and waits until GlobalManager reports itself
 * initialized before the loading screen may be hidden.
 */
using UnityEngine;
using System.Collections;

public class InitmenuManager : MonoBehaviour {
	private bool m_isinitialized = false;
	private GameObject m_main;
	private bool m_showsplash = true;
    IEnumerator Start()
    {
        m_main = GameObject.Find("MainMenu");
		GlobalManager.NewMenu();
        while (!GlobalManager.GetInstance.IsInitialized()) // is every thing created?
        {
            yield return null;
        }
		m_isinitialized = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Runs once after setup; a pending save notice opens the airport menu instead of the main
		// menu.
		if(m_isinitialized && m_showsplash)
		{
			if(!string.IsNullOrEmpty(GlobalManager.GetSavemanager.CurrentNotice))
			{
				StartCoroutine(GlobalManager.GetMenu.HideLoadingScreen("AirportMenu"));
			}
			else
			{
				StartCoroutine(GlobalManager.GetMenu.HideLoadingScreen("MainMenu"));
			}
			m_showsplash = false;
		}
	}
}
