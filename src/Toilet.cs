/*
 * A single-user toilet. The first player who must pee occupies it for 5 seconds, then is told
 * HasPeed and the toilet frees. Others who must pee in the meantime get ToiletUnavailable, and
 * anyone else is ignored.
 */
using UnityEngine;
using System.Collections;

public class Toilet : MonoBehaviour {
	
	private Player m_occupier;
	
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider collider) {
		if(collider.tag=="Player"||collider.tag=="SelectedPlayer")
		{	
			if(collider.GetComponent<Player>()!=null) {
				if(collider.GetComponent<Player>().MustPee&&!Occupied) {
					Occupied=true;
					m_occupier=collider.GetComponent<Player>();
					m_occupier.IsUsingToilet=true;
					StartCoroutine(StartTimer());
				}
				else if(collider.GetComponent<Player>().MustPee&&Occupied) {
					collider.GetComponent<Player>().ToiletUnavailable();
				}
			}
			
		}
	}
	
	private IEnumerator StartTimer() {
		yield return new WaitForSeconds(5);
		GlobalManager.Achievements.AddToilet();
		// m_occupier is still the player who entered, since no one else can occupy the toilet in
		// the meantime.
		m_occupier.HasPeed();
		m_occupier=null;
		Occupied=false;
	}
	
	public bool Occupied{ get ; private set;  }
}
