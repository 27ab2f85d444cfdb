/*
 * A pickup spot for passengers. A player who is not walking on a belt occupies it. After that, a
 * bag touching it goes to that player once the player has reached pickup, is free of other needs,
 * has pre-occupied this target and has a cart when needed. Update calls Register on every frame
 * until IsRegistered is set to true, which nothing here does.
 */
using UnityEngine;

public class Target : MonoBehaviour {

	private Player m_occupiedplayer;
	
	public Player CurrentPlayer { 
		get { 
			return m_isoccupied?m_occupiedplayer:null; 
		} 
	}
	
	public bool IsOccupied { 
		get { 
			return m_isoccupied; 
		} 
	}
	
	public bool PreOccupied {
		get { 
			return m_preoccupied; 
		}
		
		set { 
			m_preoccupied=value;
			// The marker is hidden while pre-occupied; Start must have run so that m_targetmarker
			// is found.
			SetTargetMarkerActive(!m_preoccupied);
		}
	}
	
	public bool IsRegistered { 
		set { m_isregistered=value; } 
	}
	
	public Vector3 Center { 
		get { return m_center; }
	}

	private bool m_isoccupied;
	private bool m_isregistered;
	
	private Vector3 m_center;
	
	private bool m_preoccupied;
	
	private GameObject m_targetmarker;
	
	// Use this for initialization
	void Start () {
		CalculateCenter();
	}
	
	// Update is called once per frame
	void Update () {
		if(!m_isregistered)
			Register();
	}
	
	private void SetTargetMarkerActive(bool active) {
		m_targetmarker.SetActive(active);
	}
	
	private void CalculateCenter() {
		
		Transform[] children=GetComponentsInChildren<Transform>();
		foreach(Transform t in children) {
			// Center is stored in world space; if several children match, the last one found wins.
			if(t.gameObject.name=="Center") {
				m_center=t.position;
			}
			else if(t.gameObject.name.StartsWith("targetMarker")) {
				m_targetmarker=t.gameObject;
			}
		}
	}
	
	private void Register() {
		try {
			GlobalManager.GetLevel.Targets.RegisterTarget(this);
		} catch (System.Exception ex) {
			// Failures are logged, not rethrown, so Update tries again on the next frame.
			LogHandler.fatal(ex.Message);
		}
	}
	
	private void Occupy(Player player) {
		// The first player in keeps the target; others are ignored until that occupier leaves.
		if(!m_isoccupied&&player!=null) {
			 m_occupiedplayer=player; 
			 m_isoccupied=true;
			player.State=Player.PlayerState.ENTERED_PICKUP;
		}
	}
    
	private void UnOccupy() {
		m_occupiedplayer=null; 
		m_isoccupied=false;
	}
	
	void OnTriggerEnter(Collider collider) {
		if(collider.tag=="Player"||collider.tag=="SelectedPlayer")
		{	
			if(collider.GetComponent<Player>()!=null) {
				if(!collider.GetComponent<Player>().IsWalkingOnBelt){
					Occupy(collider.gameObject.GetComponent<Player>());
				}
			}
			
		}
		else if(collider.tag=="Luggage") {
			if(m_isoccupied&&m_occupiedplayer!=null&&m_occupiedplayer.State==Player.PlayerState.REACHED_PICKUP&&!m_occupiedplayer.IsCarryingBag&&!m_occupiedplayer.HasGarbage&&!m_occupiedplayer.MustPee&&!m_occupiedplayer.MustDrink&&!m_occupiedplayer.Sick&&m_occupiedplayer.PreOccupyTarget==this){
				// This means the same as: no cart is needed, or a cart is held.
				if(!m_occupiedplayer.NeedsCart|| (m_occupiedplayer.NeedsCart&&m_occupiedplayer.HasCart) ) {
					// The Luggage component sits on an ancestor of the colliding object, so it is
					// searched for upward; the result is null if none is found.
					Luggage l=FindLuggageInParents(collider.gameObject);
					if(m_occupiedplayer.IsWantedLuggage(l)&&!l.Inactive){	
						GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_PASSENGER_FINISHED);
						GlobalManager.GetLevel.Luggage.AttachLuggageToPlayer(l,m_occupiedplayer);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Repeats the enter checks on every physics step, so a player or bag already inside is handled
	/// once the conditions become true; bags already carried are skipped here.
	/// </summary>
	void OnTriggerStay(Collider collider) {
		if(collider.tag=="Player"||collider.tag=="SelectedPlayer")
		{	
			if(collider.GetComponent<Player>()!=null) {
				if(!collider.GetComponent<Player>().IsWalkingOnBelt){
					Occupy(collider.gameObject.GetComponent<Player>());
				}
			}
			
		}
		else if(collider.tag=="Luggage") {
			if(m_isoccupied&&m_occupiedplayer!=null&&m_occupiedplayer.State==Player.PlayerState.REACHED_PICKUP&&!m_occupiedplayer.IsCarryingBag&&!m_occupiedplayer.HasGarbage&&!m_occupiedplayer.MustPee&&!m_occupiedplayer.MustDrink&&!m_occupiedplayer.Sick&&m_occupiedplayer.PreOccupyTarget==this){
				if(!m_occupiedplayer.NeedsCart|| (m_occupiedplayer.NeedsCart&&m_occupiedplayer.HasCart) ) {
					Luggage l=FindLuggageInParents(collider.gameObject);
					if(m_occupiedplayer.IsWantedLuggage(l)&&!l.Inactive&&!l.IsCarried){	
						GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_PASSENGER_FINISHED);
						GlobalManager.GetLevel.Luggage.AttachLuggageToPlayer(l,m_occupiedplayer);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Raises the trigger exit event.
	/// </summary>
	/// <param name='col'>
	/// Colider.
	/// </param>
	void OnTriggerExit(Collider col) {
		if(col.tag=="Player"||col.tag=="SelectedPlayer")
		{	
			// Only the current occupier leaving frees the target.
			if(col.GetComponent<Player>()!=null &&col.gameObject.GetComponent<Player>()==m_occupiedplayer) {
				UnOccupy();
			}
		}
	}
	
	private Luggage FindLuggageInParents(GameObject go) {

        // The search starts at the parent, so the colliding object itself is not checked.
        for (Transform tr = go.transform.parent; tr != null; tr = tr.transform.parent)
        {
			if(tr.GetComponent<Luggage>() != null) {
				return tr.gameObject.GetComponent<Luggage>();
			}
        }

        return null;
    }


}
