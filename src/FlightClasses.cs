/// <summary>
/// Models one flight's passengers and luggage from a level description. Prepare reads the passenger
/// counts per type and builds a shuffled pool of luggage, one piece per carriable type and colour.
/// It then expands the counts into a shuffled passenger list, giving each passenger pieces taken
/// out of the pool and loading them into the hold. Land plays a sound by jet size and hands the
/// hold's luggage types and the passengers to the level's luggage and player managers.
/// GetFreeLuggage later claims matching pieces from the hold, and FinishPassenger counts finished
/// passengers to decide when the flight is done.
/// </summary>
public class Flight
{
	public Flight()
	{
		m_maxluggage = 1;
		m_passengercounter = 0;
		m_initial = new System.Collections.Generic.List<FlightLuggage>();
		m_passengers = new System.Collections.Generic.List<Passenger>();
		m_luggage = new System.Collections.Generic.List<FlightLuggage>();
		
		m_possiblemodels = new 	System.Collections.Generic.Dictionary<Player.PlayerType, int>();					
		m_startinglist = new System.Collections.Generic.List<Player.PlayerType>();
		// Every passenger type starts at zero, so Prepare only overwrites the types the level
		// lists.
		foreach (Player.PlayerType type in (Player.PlayerType[])System.Enum.GetValues (typeof(Player.PlayerType)))
		{			
			m_possiblemodels.Add(type, 0);
		}
		
		// Generating the Flight code
		// A-Z * 2 + 1000-9998
		
		Code = GetLetters(2) + UnityEngine.Random.Range(1000, 9999);
	}
	//============================================================================
	// Description: Called by FligthManager before total loading of all the flights*
	// Parameters : void
	// Returns    : void
	// Changes    : 
	//============================================================================
	public void Prepare(SaveManager.LVLFlight flight) 
	{		
		foreach(System.Collections.Generic.KeyValuePair<Player.PlayerType, int> model in flight.passengers)
		{
			SetTypePossible(model.Key, model.Value);
		}
		m_multipleluggage = flight.multipleluggage;
		// The bag limit comes from the current level, not from the flight.
		m_maxluggage = GlobalManager.GetSavemanager.GetLevel().maxluggage;
		// Must follow the SetTypePossible loop, since only types with a nonzero count add luggage
		// to the pool.
		CreateAvailableLuggage();

		SetStartingList();
		// Passengers are created in shuffled order and each draws from the pool, so earlier
		// passengers get first pick.
		foreach(Player.PlayerType player in m_startinglist)
		{			
			Passenger p = GetPassengerFromType(player);
			Board(p);
		}
		

		m_beltdelay = flight.beltdelay;
		Passengerdelay = flight.passengerdelay;
		m_size = flight.size;
		m_departure = flight.departure;
		From = m_departure;
		IsSickPossible = flight.sickallowed;
		IsPickupPossible = flight.pickupallowed;
		// A count taken after boarding.
		Passengers = m_passengers.Count;
		Name =  flight.name;
		
		// Registers with the level menu only once the fields above are filled.
		GlobalManager.GetLevel.LevelMenu.AddFlight(this);
		
	}		
	
	public void Land()
	{			
		HasLanded = true;	
		GlobalManager.GetLevel.Players.PassengerDelay = Passengerdelay;
		switch(m_size)
		{
		case SaveManager.JETSIZE.SMALL:			
			GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.LITTLE_JET_LAND);
			break;
		case SaveManager.JETSIZE.MEDIUM:			
			GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.MEDIUM_JET_LAND);
			break;
		default:
			GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.MEDIUM_JET_LAND_2);
			break;			
		}		
		// Luggage goes out before passengers.
		UnloadAllLuggage();
		UnloadAllPassengers();
		return;
	}
	
	public FlightLuggage GetFreeLuggage(Luggage.LuggageType type)
	{
		System.Collections.Generic.List<FlightLuggage> freeone = new System.Collections.Generic.List<FlightLuggage>();
		foreach(FlightLuggage fl in m_luggage)
		{		
			if (fl.Type == type)
			{			
				freeone.Add(fl);
			}
		}
		if (freeone.Count > 0)
		{			
			// Picks one matching piece at random; removing it from the hold means a piece is
			// claimed only once.
			FlightLuggage luggage = freeone[UnityEngine.Random.Range(0, freeone.Count)];						
			m_luggage.Remove(luggage);
			return luggage;
		}

		// No piece of that type is left in the hold.
		return null;
	}
	private void SetTypePossible(Player.PlayerType type, int max)
	{	
		m_possiblemodels[type] = max;		
	}
	
	private void SetStartingList()
	{			
		m_startinglist = new System.Collections.Generic.List<Player.PlayerType>();		
		foreach(System.Collections.Generic.KeyValuePair<Player.PlayerType, int> model in m_possiblemodels)
		{
			for(int i = 0; i < model.Value; i++)
			{
				m_startinglist.Add(model.Key);
			}
		}
		m_startinglist.Shuffle();
	}
	
	private void CreateAvailableLuggage()
	{
		// The List with all Types
		System.Collections.Generic.List<Luggage.LuggageType> luggage = new System.Collections.Generic.List<Luggage.LuggageType>();
		// 1st: We get for every type of passenger the carriable luggage type
		// There is not really caring if we have doubles
		// Beause this whole mess is sorted afterwards
		foreach(System.Collections.Generic.KeyValuePair<Player.PlayerType, int> model in m_possiblemodels)
		{
			// Player aren't possibly
			if (model.Value != 0)
			{
				luggage.AddRange(GlobalManager.GetSavemanager.GetLuggageForPassengerType(model.Key));
			}
		}
		// 2nd: We sort the list
		luggage.Sort();
		// 3rd: We remove doubles
		for(int i = 0; i < luggage.Count - 1;)
		{
			// Because the list is sorted, equal types sit together: [A, A, B] drops index 0 to
			// give [A, B], then i advances and the loop stops.
			if (luggage[i] == luggage[i +1])
			{
				luggage.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
		// 4th: We finally add the luggage type in existing colours as flight luggage
		// This is essentially the list we will be using per flight		
		foreach(Luggage.LuggageType type in luggage)
		{			
			// One entry per colour index, from 0 up to the colour count minus one.
			for(int i = 0; i < GlobalManager.GetSavemanager.GetAvailableColorsForLuggage(type); i++)
			{			
				FlightLuggage fl = new FlightLuggage();		
				fl.ColorIndex = i;
				fl.Type = type;
				m_initial.Add(fl);
			}
		}
		// 5th: Shuffle
		m_initial.Shuffle();
		
	}
	
	// This is the tricky part as we need to create no "sick situations"
	// and add the right considung luggages, depending upon wheter we have "diplicates" available
	// or not = for more than 2 passengers per flight
	private System.Collections.Generic.List<FlightLuggage> GetRandomLuggageForPassenger(Passenger p, int number)
	{
		System.Collections.Generic.List<FlightLuggage> luggage = new System.Collections.Generic.List<FlightLuggage>();		
		for (int i = 0; i < number; i++)
		{
			foreach(FlightLuggage fl in m_initial)
			{
				// Takes the first pool entry this passenger type can carry.
				if (GlobalManager.GetSavemanager.CanLuggageBeCarriedByPlayerType(p.Type, fl.Type))
				{
					// Ids come from a per-flight counter starting at 0, so each handed-out piece
					// gets a distinct id.
					fl.id = currentid;					
					currentid++;
					luggage.Add(fl);
					// Remove it from initial
					m_initial.Remove(fl);
					// Breaking right after Remove ends the foreach, so the changed list is not
					// enumerated again. If nothing carriable is left, the passenger gets fewer
					// pieces than asked for.
					break;
				}
			}
		}
		return luggage;
	}
	private Passenger GetPassengerFromType(Player.PlayerType type)
	{
		Passenger p = new Passenger();
		p.Type = type;
		int count;
		// Several bags need a level limit above one.
		if (m_multipleluggage > 0 && m_maxluggage > 1)
		{
			// Return either one
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				// Only one
				count = 1;
			}
			else
			{							
				// Gives a random amount from 1 to maxluggage -1
				// Adds one to luggage to equal out that 0 is exculded
				count = UnityEngine.Random.Range(1, m_maxluggage) + 1;				
				// m_multipleluggage caps how many passengers may get several bags. The integer
				// Range excludes its max, so with m_maxluggage 3 the count above is 2 or 3.
				m_multipleluggage--;
			}
		}
		else
		{
			// No more duplicates
			count = 1;
		}

		p.Luggage = GetRandomLuggageForPassenger(p, count);		
		return p;
	}
	
	private void Board(Passenger p)
	{
		m_passengers.Add(p);
		p.MyFlight = this;				
		// Boarding copies the passenger's pieces into the hold, where GetFreeLuggage can claim
		// them.
		foreach(FlightLuggage fl in p.Luggage)
		{
			LoadLuggage(fl);
		}
	}
	
	private void UnloadAllLuggage()
	{
		System.Collections.Generic.List<Luggage.LuggageType> unloaded = new System.Collections.Generic.List<Luggage.LuggageType>();
		foreach(FlightLuggage fl in m_luggage)
		{
			unloaded.Add(fl.Type);
		}
		// Only the types are handed on, in shuffled order; m_luggage itself stays intact for later
		// claims.
		unloaded.Shuffle();
		
		GlobalManager.GetLevel.Luggage.ReceiveLuggage(unloaded, this);
		
	}
	private void UnloadAllPassengers()
	{		
		GlobalManager.GetLevel.Players.ReceivePassengers(m_passengers);		
	}

	public void FinishPassenger()
	{
		m_passengercounter++;
		// The test is for exact equality, so it passes once, when the last passenger finishes.
		if (m_passengercounter == m_passengers.Count)
		{
			// If the goal is met, only the finished-flight animation plays; otherwise the level
			// ends and pauses.
			if (GlobalManager.GetGameProgress.GoalFulfilled())
			{
				GlobalManager.GetLevel.LevelMenu.PlayFlightFinished();
			}
			else
			{
				GlobalManager.GetLevel.EndLevel();				
				GlobalManager.GetLevel.Pause();
			}
		}
	}
	
	private void LoadLuggage(FlightLuggage l)
	{		
		m_luggage.Add(l);
	}
	
	private string GetLetters(int count)
	{
		string res = string.Empty;
		for(int i = 0; i < count; i++)
		{
			int letter = UnityEngine.Random.Range(0, 26);
			// Offsets 0 to 25 from 'a' give a to z, upper-cased, so two letters give codes such as
			// AB.
			char c = (char)('a' + letter);
			res += c.ToString().ToUpper();
		}
		return res;	
	}
	public bool IsSickPossible
	{
		get;
		set;
	}
	public bool IsPickupPossible
	{
		get;
		set;
	}
	public bool HasLanded
	{
		get;
		private set;
	}
	public int BeltDelay
	{
		get
		{
			return m_beltdelay;
		}
	}
	public Belt AssignedBelt
	{
		get;
		set;
	}	
	public string Name
	{
		get;
		private set;
	}
	public string Code
	{
		get;
		private set;
	}
	public string From
	{
		get;
		private set;
	}
	public int Passengerdelay
	{
		get;
		private set;
	}
	public int Passengers
	{
		get;
		set;
	}
	private System.Collections.Generic.List<Passenger> m_passengers;
	/// <summary>
	/// Pieces loaded in the hold and not yet claimed by GetFreeLuggage.
	/// </summary>
	private System.Collections.Generic.List<FlightLuggage> m_luggage;
	/// <summary>
	/// Pool built by CreateAvailableLuggage; pieces leave it as passengers take them.
	/// </summary>
	private System.Collections.Generic.List<FlightLuggage> m_initial;
	private System.Collections.Generic.Dictionary<Player.PlayerType, int> m_possiblemodels;
	private System.Collections.Generic.List<Player.PlayerType> m_startinglist;
	private int m_maxluggage;
	private int m_beltdelay;
	private string m_departure;
	/// <summary>
	/// Remaining number of passengers allowed more than one bag.
	/// </summary>
	private int m_multipleluggage;
	private int m_passengercounter;
	private SaveManager.JETSIZE m_size;
	
	/// <summary>
	/// Next luggage id; starts at 0 for each flight.
	/// </summary>
	private int currentid;	
}

public class FlightLuggage
{
	public FlightLuggage()
	{		
		collected = false;
	}
	public Luggage.LuggageType Type
	{
		get 
		{
			return m_type;
		} 
		set 
		{
			m_type = value;
		}
	}
	public int ColorIndex
	{
		get 
		{
			return m_cidx;
		} 
		set 
		{
			m_cidx = value;
		}
	}
	private Luggage.LuggageType m_type;
	public int id;
	private int m_cidx;
	public bool collected;
}

public class Passenger
{	
	public Passenger()
	{
		m_luggage = new System.Collections.Generic.List<FlightLuggage>();
	}
	/// <summary>
	/// Set by Board, so a passenger can reach its flight.
	/// </summary>
	public Flight MyFlight
	{
		get;
		set;
	}
	public System.Collections.Generic.List<FlightLuggage> Luggage
	{
		get
		{
			return m_luggage;
		}
		set
		{
			m_luggage = value;
		}
	}
	public Player.PlayerType Type
	{
		get 
		{
			return m_type;
		} 
		set 
		{
			m_type = value;
		}
	}

	private System.Collections.Generic.List<FlightLuggage> m_luggage;
	private Player.PlayerType m_type;
}
