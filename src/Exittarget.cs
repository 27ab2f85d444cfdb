using UnityEngine;

public class Exittarget : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Passengers finish at the exit, and a Bugglar leaves through it as well.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player" || collider.tag == "SelectedPlayer")
		{
			if(collider.GetComponent<Player>() != null)
			{
				collider.GetComponent<Player>().HasReachedExit();
			}
		}
		
		if(collider.tag == "Bugglar" && collider.GetComponent<Bugglar>() != null)
		{
			collider.GetComponent<Bugglar>().Exit();
		}
	}
}
