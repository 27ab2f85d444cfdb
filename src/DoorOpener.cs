/*
 * Counts colliders tagged Player, SelectedPlayer, Engineer or Bugglar inside the trigger, with
 * separate counts for exit and entrance. The first arrival opens the door and the last departure
 * closes it. The first Wagon to leave the trigger is told it has passed the door.
 */
using UnityEngine;

public class DoorOpener : MonoBehaviour
{
	public bool IsExit;
	private int m_occupiedexit;
	private int m_occupiedentry;
	private bool m_haspassed;

	// Use this for initialization
	void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update()
    {
	
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player" || collider.tag == "SelectedPlayer" || collider.tag == "Engineer" || collider.tag == "Bugglar")
		{
			if(IsExit)
			{
				if(m_occupiedexit == 0)
				{
					GlobalManager.GetLevel.Doors.OpenExit();	
				}
				
				m_occupiedexit ++;
			}
			else
			{
				if(m_occupiedentry == 0)
				{
					GlobalManager.GetLevel.Doors.OpenEntrance();	
				}
				
				m_occupiedentry ++;
			}
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if(collider.tag == "Player" || collider.tag == "SelectedPlayer" || collider.tag == "Engineer" || collider.tag == "Bugglar")
		{
			if(IsExit)
			{
				// Example: two enter (0→1 opens, then 1→2). One leaves (2→1, the door stays open).
				// The other leaves (1→0, the door closes).
				m_occupiedexit --;
				if(m_occupiedexit == 0)
				{
					GlobalManager.GetLevel.Doors.CloseExit();	
				}
			}
			else
			{
				m_occupiedentry --;
				if(m_occupiedentry == 0)
				{
					GlobalManager.GetLevel.Doors.CloseEntrance();	
				}
			}
		}
		
		if(collider.tag == "Wagon" && !m_haspassed)
		{
			// m_haspassed is never reset, so only the first Wagon exit ever calls SetDoorPassed.
			m_haspassed = true;
			collider.GetComponent<Wagon>().SetDoorPassed();
		}
	}
}
