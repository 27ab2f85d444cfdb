/*
 * When a passenger who wants an extra enters, piano playing starts and the pianist achievement is
 * recorded along with the passenger's type.
 */
using UnityEngine;

public class Piano : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player" || collider.tag == "SelectedPlayer")
		{
			if(collider.GetComponent<Player>() != null)
			{
				Player p = collider.GetComponent<Player>();
				if(p.WantsExtra)
				{
					p.PlayPiano();
					GlobalManager.Achievements.AddPianoplayer();
					GlobalManager.Achievements.AddPianotype(p.Type);
				}
			}
		}
	}
}
