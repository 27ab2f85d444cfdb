/*
 * Queues tutorials when a collider tagged Player with a Player component enters. The
 * first-passenger tutorial is always queued, plus one or two more chosen by passenger type. Each
 * one is shown after five seconds by a coroutine started on this component, so those coroutines
 * stop if this object is disabled or destroyed. Afterwards the passenger's HasReachedEntry is set.
 */
using UnityEngine;

public class Entrytarget : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// The tag test accepts only "Player", so a passenger tagged SelectedPlayer gets no
		// tutorials and no HasReachedEntry here.
		Player p = collider.GetComponent<Player>();
		if(collider.tag == "Player" && p != null)
		{
			StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_FIRST_PASSENGER, 5f));
			// The type branches are exclusive. A BUSINESS passenger, for example, gets three
			// delayed tutorials: first passenger, first business, and business-versus-business.
			// Types without a branch get only the first-passenger tutorial.
			if(p.Type == Player.PlayerType.HOLIDAY)
			{
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_FIRST_HOLIDAY, 5f));
			}
			else if(p.Type == Player.PlayerType.GRANNY)
			{
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_FIRST_GRANNY, 5f));
				// The granny-versus-passenger tutorial appears only on level 2 of the airport
				// named "Sylt"; CurrentLevel counts from 0.
				if(GlobalManager.GetSavemanager.CurrentLevel == 1)
				{
					if(GlobalManager.GetSavemanager.GetAirport().name == "Sylt")
					{
						StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_GRANNY_VS_PASSENGER, 5f));
					}
				}
			}
			else if(p.Type == Player.PlayerType.HIGH_SOCIETY)
			{
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_FIRST_HIGH_SOCIETY, 5f));	
			}
			else if(p.Type == Player.PlayerType.COMMUTER)
			{
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_FIRST_COMMUTER, 5f));
			}
			else if(p.Type == Player.PlayerType.BUSINESS)
			{
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_FIRST_BUSINESS, 5f));
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_BUSINESS_VS_BUSINESS, 5f));
			}
			else if(p.Type == Player.PlayerType.STEWARDESS)
			{
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_FIRST_STEWARDESS, 5f));
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_STEWARDESS_VS_EVERYONE, 5f));
			}
			else if(p.Type == Player.PlayerType.PILOT)
			{
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_FIRST_PILOT, 5f));	
			}
			else if(p.Type == Player.PlayerType.DIVA)
			{
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_DIVA, 5f));
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_DIVA_BELT, 5f));
			}
			
			// This is set on every qualifying entry, and the coroutines above are started again
			// each time the same passenger enters.
			p.HasReachedEntry = true;
		}
	}
}
