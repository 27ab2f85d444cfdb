using UnityEngine;

public class WalkableBelt : MonoBehaviour {
	
	private GameObject InstantiatedLocator;
	private GameObject RealLocator;
	
	public bool IsEntry;
	
	public GameObject Locator;
	
	public GameObject m_stars;
	
	public string BeltName;
	
	public float ycorrector;
	
	public float animcorrector;
	
	/// <summary>
	/// Only DIVA players ride this belt; an entry trigger starts the ride, an exit trigger ends it.
	/// </summary>
	void OnTriggerEnter(Collider collider) {
		if(collider.tag=="Player"||collider.tag=="SelectedPlayer")
		{	
			Player p=collider.gameObject.GetComponent<Player>();
			if(p!=null&&p.Type == Player.PlayerType.DIVA ) {
				if(IsEntry&&!p.IsWalkingOnBelt) {
					// A copy of the locator is animated along the belt, and the player follows its
					// inner locator.
					InstantiatedLocator=(GameObject)Instantiate(Locator);
					
					foreach(Transform t in InstantiatedLocator.GetComponentsInChildren<Transform>()) {
						t.localScale=new Vector3(1f,1f,1f);	
					}
					
					Animation a=InstantiatedLocator.GetComponent<Luggage>().m_anim;
					foreach (AnimationState state in a)
					{
						// The animation is offset to animcorrector and runs at the named belt's
						// speed, times the game speed as the belt's, so the rider keeps pace with the bags.
						state.time=animcorrector;
						state.speed=GlobalManager.GetLevel.Luggage.GetBeltSpeedFromName(BeltName)*GlobalManager.GetLevel.GlobalSpeed;
					} 
					RealLocator=InstantiatedLocator.GetComponent<Luggage>().m_locator;
					p.WalkOnBelt(RealLocator,ycorrector);
					GlobalManager.Achievements.AddDivabelt();
				}
				else if(!IsEntry&&p.IsWalkingOnBelt) {
					// The locator copy was made by the entry trigger object; it is the root the
					// rider hangs under, and is destroyed once he is off the belt.
					InstantiatedLocator=p.transform.root.gameObject;
					p.ExitBelt();
					GameObject.Destroy(InstantiatedLocator);
				}
			}
		}
	}
}
