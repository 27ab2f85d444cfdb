/*
 * Owns the conveyor belts and the luggage currently on them. When a flight's luggage list arrives,
 * a coroutine shuffles it, claims a free belt and waits the flight's belt delay. It then spawns
 * one bag at a time from the belt's locator prefab, holding while the belt is jammed or paused.
 * Belts are added through RegisterBelt and are jammed, repaired, paused or sped up as a group or
 * by index. Luggage registers with an index and is removed when a player picks it up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LuggageManager : MonoBehaviour {

	List<Luggage> m_items;
	List<Belt> m_belts;
	Belt m_jammedbelt;
	bool m_isbeltjammed;
	
	private Object m_locator;
	
	private Dictionary<Luggage,int> m_luggageindexholder = new Dictionary<Luggage, int>();
	
	private bool m_specialspawned;
		
	// Use this for initialization
	void Start () {
		// Belts and luggage can only be registered once Start has created these lists.
		m_items = new List<Luggage>();
		m_belts = new List<Belt>();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void ReceiveLuggage(List<Luggage.LuggageType> newlist,Flight flight){
		StartCoroutine(CreateInitialLuggage(newlist,flight));
	}
	
	IEnumerator CreateInitialLuggage(List<Luggage.LuggageType> newlist, Flight flight){
		Extensions.Shuffle(newlist);
		Belt freebelt = GetFreeBelt();
		flight.AssignedBelt = freebelt;
		freebelt.MyFlight = flight;
		// The locator prefab is chosen by the belt's name, so each belt spawns its bags at its own
		// place.
		GameObject locator = (GameObject)Resources.Load("Prefabs/Luggage/Locators/" + freebelt.Name);
		freebelt.IsOccupied = true;
		
		yield return new WaitForSeconds((float)flight.BeltDelay);
		
		// A jammed or paused belt spawns nothing, and i-- keeps the same bag for the next try.
		// Bags are spaced 5 seconds divided by the belt speed, with a speed of 0 treated as 1:
		// speed 2 gives 2.5 seconds.
		for(int i = 0; i < newlist.Count; i++){
			if(!freebelt.IsJammed && !freebelt.IsPaused){
				SpawnLuggage(newlist[i],freebelt,i,flight,locator);
				float speed = (freebelt.Speed == 0) ? 1 : freebelt.Speed;
				yield return new WaitForSeconds(5.0f/speed);
			}else{
 				i--;
				float speed = (freebelt.Speed == 0) ? 1 : freebelt.Speed;
				yield return new WaitForSeconds(5.0f/speed);
			}
				
		}

		
		//Check for special bag
		if(GlobalManager.GetSavemanager.GetAirport().special && !m_specialspawned){
			// On special airports at most one special bag is spawned per manager, after a flight's
			// luggage has all spawned; the joker-bag tutorial follows 6 seconds later.
			m_specialspawned = true;
			GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Elements/specialbag"));
			go.GetComponent<SpecialBag>().CurrentBelt = freebelt;
			StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_JOKERBAG,6.0f));
		}

		yield return null;			
	}
	
	void SpawnLuggage(Luggage.LuggageType type, Belt belt,int index,Flight flight,GameObject locator){
		GameObject go = (GameObject)Instantiate(locator);
		GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.LUGGAGE_SPAWNED);
		go.transform.parent = GameObject.Find("Luggage").transform;
		// Each spawned bag is bound to a matching free FlightLuggage of its flight and keeps its
		// position in the shuffled list.
		go.GetComponent<Luggage>().Attached = GetFreeLuggageFromFlight(type,flight);
		go.GetComponent<Luggage>().Type = type;
		go.GetComponent<Luggage>().AttachedBelt = belt;
		go.GetComponent<Luggage>().Index = index;
	}
	
	FlightLuggage GetFreeLuggageFromFlight(Luggage.LuggageType type, Flight flight){
		return flight.GetFreeLuggage(type);
	}
	
	public void RegisterLuggage(Luggage luggage,int index){
		m_items.Add(luggage);
		// Dictionary.Add throws if the same luggage is registered twice; deregistering removes
		// its index entry too.
		m_luggageindexholder.Add(luggage,index);
	}
	
	public void DeregisterLuggage(Luggage luggage){
		if(m_items.Contains(luggage))
			m_items.Remove(luggage);
		m_luggageindexholder.Remove(luggage);
	}
	
	public void AttachLuggageToPlayer(Luggage luggage, Player player){
		DeregisterLuggage(luggage);		
		luggage.AttachToPlayer(player);
		player.AttachLuggage(luggage);
	}
	
	public void SetBeltSpeed(float speed){
		foreach(Belt b in m_belts){
			b.SetSpeed(speed);
		}
	}
	
	public void RegisterBelt(Belt belt){
		m_belts.Add(belt);
	}
	
	/// <summary>
	/// Returns the first unoccupied belt in registration order and marks it occupied; returns null
	/// when every belt is taken.
	/// </summary>
	Belt GetFreeBelt(){
		foreach(Belt b in m_belts){
			if(!b.IsOccupied){
				b.IsOccupied = true;
				return b;
			}
		}
		return null;
	}
	
	public void JamRandomBelt(){
		// Random.Range with int bounds excludes the maximum, so the result is always a valid belt
		// index.
		int r = Random.Range(0,m_belts.Count);
		JamBelt(r);
	}
	
	void JamBelt(int f_beltindex){
		m_belts[f_beltindex].Jam();
		m_jammedbelt = m_belts[f_beltindex];
		m_isbeltjammed = true;
	}
	
	/// <summary>
	/// Checks every belt, then ends the event and removes the engineer. m_jammedbelt only holds the
	/// last belt jammed; repairing any jammed belt clears both it and the flag.
	/// </summary>
	public void RepairJammedBelts(){
		for(int i = 0; i < m_belts.Count; i++)
			RepairBelt(i);
		
		GlobalManager.GetLevel.Events.SetEventFinished();
		GlobalManager.GetLevel.Players.RemoveEngineer();
	}
	
	void RepairBelt(int f_beltindex){
		if(m_belts[f_beltindex].IsJammed){
			m_belts[f_beltindex].Repair();
			m_jammedbelt = null;
			m_isbeltjammed = false;
		}
	}
	
	/// <summary>
	/// Same effect as SetBeltSpeed, but takes a whole-number speed.
	/// </summary>
	public void ChangeSpeed(int speed){
		foreach(Belt b in m_belts){
			b.SetSpeed(speed);
		}
	}
	
	public void PauseAllBelts(){
		foreach(Belt b in m_belts)
			b.Pause();
	}
		
	public void UnpauseAllBelts(){
		foreach(Belt b in m_belts)
			b.UnPause();
	}
	
	/// <summary>
	/// Returns the named belt's speed scaled by the level's BeltCorrector, or 1 when no belt has
	/// that name.
	/// </summary>
	public float GetBeltSpeedFromName(string beltname){
		foreach(Belt b in m_belts){
			if(b.Name == beltname)
				return (b.Speed * GlobalManager.GetLevel.BeltCorrector);
		}
		return 1;
	}
	
	public Belt JammedBelt{
		get{
			return m_jammedbelt;
		}
	}
	
	public bool IsBeltJammed{
		get{
			return m_isbeltjammed;
		}
	}
	
	public List<Belt> Belts{
		get{
			return m_belts;
		}	
	}
}
