using UnityEngine;

public class SpecialBag : MonoBehaviour {

	// Use this for initialization
	void OnEnable () {
		// The handler is removed again in OnDisable, so a bag disabled before the event ends is
		// not destroyed by it, and added again when it is enabled.
		PlayerManager.OnJokerEventStopped += OnJokerEventEnded;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	private Belt m_belt;
	
	public Belt CurrentBelt {
		get{
			return this.m_belt;
		}
		// Assigning registers this bag with the belt at once, so the value must not be null.
		set {
			this.m_belt = value;
			m_belt.SetSpecial(this);
		}
	}
	
	void OnDisable() {
		PlayerManager.OnJokerEventStopped -= OnJokerEventEnded;
	}
	
	/// <summary>
	/// Every special bag removes itself when the joker event stops.
	/// </summary>
	private void OnJokerEventEnded() {
		GameObject.Destroy(gameObject);
	}
}
