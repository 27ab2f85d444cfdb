/*
 * Gives the aquarium one credit and calls VisitAquarium on a passenger who enters, wants a visit,
 * has not visited yet, and is not leaving or duty-leaving.
 */
using UnityEngine;

public class AquaTarget : MonoBehaviour
{
	public Aquarium m_aquarium;
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player" || collider.tag == "SelectedPlayer")
		{
			if(collider.GetComponent<Player>() != null)
			{
				if(!collider.GetComponent<Player>().HasVisitedAquarium && !collider.GetComponent<Player>().IsLeaving && !collider.GetComponent<Player>().DutyLeaving && collider.GetComponent<Player>().WantsToVisitAquarium)
				{
					m_aquarium.GiveCredit();
					collider.GetComponent<Player>().VisitAquarium();
				}
			}
		}
	}
}
