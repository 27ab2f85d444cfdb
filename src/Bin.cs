using UnityEngine;

public class Bin : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player" || col.tag == "SelectedPlayer")
		{
			// Only a passenger carrying garbage counts, so walking past an empty bin does nothing.
			if(col.GetComponent<Player>() != null && col.GetComponent<Player>().HasGarbage)
			{
				col.GetComponent<Player>().HasThrownGarbageAway();
				GlobalManager.Achievements.AddTrashcan();
			}
		}
	}
}
