using UnityEngine;

public class Drink : MonoBehaviour {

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
			if(col.GetComponent<Player>() != null)
			{
				// Only a passenger who must drink triggers a drink and the achievement.
				if(col.GetComponent<Player>().MustDrink)
				{
					col.GetComponent<Player>().Drink();
					GlobalManager.Achievements.AddDrinking();
				}
			}
		}
	}
}
