/*
 * Loads the game's level definitions from a bundled JSON text asset into in-memory structs and
 * keeps player progress in PlayerPrefs. Initialize must be run as a coroutine before any getter is
 * used, because DecodeJSON fills the airport list and game settings that every lookup indexes
 * into. While decoding, saved flags for unlocked airports and finished levels are merged into the
 * structs. The Set methods update both the in-memory copy and the stored flag. Current airport,
 * level and flight indices choose what the parameterless getters return, and ShopManager's static
 * events unlock or relock airports.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class SaveManager : MonoBehaviour {
  /// <summary>
  /// Set only after the DecodeJSON coroutine has returned, so IsInitialized tells callers that the
  /// airport list and settings are filled.
  /// </summary>
  private bool m_initialized = false;

  /// <summary>
  /// Zero-based index into m_airports, used by the parameterless getters, SetAirportAvailable() and
  /// SetLevelFinished; it also forms PlayerPrefs keys, so index 2 writes "airport_2".
  /// </summary>
  private int m_currentairport;
  /// <summary>
  /// Zero-based index into the current airport's levels list, which is sorted by level id;
  /// SetLevelFinished stores it as the second number of the "level_" key.
  /// </summary>
  private int m_currentlevel;
  /// <summary>
  /// Index into the current level's flights list, read by the parameterless GetFlight.
  /// </summary>
  private int m_currentflight;

  private string m_savedata = string.Empty;

  /// <summary>
  /// Initialize overwrites this from the stored "firstrun" flag.
  /// </summary>
  private bool m_firstrun = true;

  public string CurrentNotice { get; set; }

  /// <summary>
  /// Filled by DecodeJSON and then sorted. Airport and Level are structs, so an element read from a
  /// list is a copy, and any change must be assigned back by index.
  /// </summary>
  private List<Airport> m_airports = new List<Airport>();
  private GameSettings m_gamesettings = new GameSettings();

  // ====================================================================
  // Unity Methods
  // ====================================================================
  void Awake() {
    // These are static events, so the handlers run for purchases, code redemptions and refunds
    // raised by any ShopManager instance.
    ShopManager.OnShopResponse += OnShopResponse;
    ShopManager.OnRefund += OnShopRefund;
  }
  // ====================================================================
  void Start () {
	}
	// ====================================================================
	void Update () {
	}

  // ====================================================================
  // Events
  // ====================================================================
  void OnShopResponse(bool success, string message) {
    // A successful purchase or redeemed code unlocks the airport at CurrentAirport, which
    // ShopManager.BuyAirport sets before it starts the purchase. A failure and the message are
    // ignored here.
    if(success)
      SetAirportAvailable();
  }
  // ====================================================================
  void OnShopRefund(string itemid) {
    // Whatever item id is refunded, the airport at list index 5 is locked again and its stored
    // flag is set to 0. An index outside the list is caught and logged inside
    // SetAirportUnavailable.
    SetAirportUnavailable(5);
  }

  // ====================================================================
  // Prefs
  // ====================================================================
  private string GetGameSettings() {
    // Reads the text asset at Resources path "Level/Json". If the asset is missing, Load returns
    // null and reading ts.text throws.
    TextAsset ts = (TextAsset)Resources.Load("Level/Json");
    return ts.text;
  }
  private string GetSaveData() {
    return PlayerPrefs.GetString("savedata", string.Empty);
  }
  private string GetSettings() {
    return PlayerPrefs.GetString("settings", string.Empty);
  }
  private void SaveToPrefs() {
    if(m_firstrun)
      PlayerPrefs.SetInt("firstrun", 1);
    PlayerPrefs.SetString("savedata", m_savedata);
  }
  /// <summary>
  /// The total score lives only in PlayerPrefs under "totalscore" and defaults to 0. SaveScore
  /// replaces the stored value rather than adding to it.
  /// </summary>
  public int GetScore() {
    return PlayerPrefs.GetInt("totalscore", 0);
  }
  public void SaveScore(int score) {
    PlayerPrefs.SetInt("totalscore", score);
  }

  // ====================================================================
  // JSon
  // ====================================================================
  IEnumerator DecodeJSON() {
    // All parsing runs before the coroutine's only yield. A missing key or wrong type throws and
    // stops the coroutine, for example a cast on a null entry or a failed Convert. Airports added
    // before the failure stay in m_airports.
    Hashtable gamedata = (Hashtable)MiniJSON.jsonDecode(GetGameSettings());
    Hashtable airports = (Hashtable)gamedata["airports"];

    // Hashtable enumeration order is not defined, which is why airports, levels and flights are
    // each sorted after they are collected.
    foreach(DictionaryEntry airport in airports) {
      Airport tmp_airport = new Airport();

      Hashtable airporttable = (Hashtable)airport.Value;
      tmp_airport.translation_id = airporttable["translation_id"].ToString();
      tmp_airport.name = airporttable["name"].ToString();
      tmp_airport.id = airporttable["id"].ToString();
      // These unbox the decoded values, so the JSON entries must be booleans, otherwise an
      // InvalidCastException is thrown.
      tmp_airport.available = (bool)airporttable["available"];
      tmp_airport.special = (bool)airporttable["special"];
      // The stored flag can only unlock an airport the JSON marks unavailable; it never locks one,
      // so the result is the JSON value OR the stored flag. The key uses the numeric id minus one,
      // so id "3" reads "airport_2".
      if(!tmp_airport.available && tmp_airport.available != GetAirportAvailable((Convert.ToInt32(tmp_airport.id) - 1))) {
        tmp_airport.available = GetAirportAvailable((Convert.ToInt32(tmp_airport.id) - 1));
      }
      tmp_airport.levels = new List<Level>();

      Hashtable levels = (Hashtable)airporttable["levels"];

      foreach(DictionaryEntry level in levels) {
        Level tmp_level = new Level();
        // The level's name comes from its JSON key, while ordering uses the numeric id field.
        tmp_level.name = level.Key.ToString();

        Hashtable leveltable = (Hashtable)level.Value;

        tmp_level.id = Convert.ToInt32(leveltable["id"]);
        tmp_level.duty = Convert.ToInt32(leveltable["duty"]);
        tmp_level.scenename = (string)leveltable["scenename"];
        tmp_level.maxluggage = Convert.ToInt32(leveltable["maxluggage"]);
        // Finished state is read with both ids shifted to zero-based, so airport id 2 with level
        // id 4 reads "level_1_3".
        tmp_level.finished = GetLevelFinished(Convert.ToInt32(tmp_airport.id) - 1, tmp_level.id - 1);
        tmp_level.graceperiod = Convert.ToInt32(leveltable["graceperiod"]);
        tmp_level.maxeventtime = Convert.ToInt32(leveltable["maxeventtime"]);
        tmp_level.beltspeed = Convert.ToInt32(leveltable["beltspeed"]);
        tmp_level.goaltype = Convert.ToInt32(leveltable["goaltype"]);
        tmp_level.goalnumber = Convert.ToInt32(leveltable["goalnumber"]);
        tmp_level.garbagepossible = (bool)leveltable["garbagepossible"];
        tmp_level.toiletpossible = (bool)leveltable["toiletpossible"];
        tmp_level.drinkpossible = (bool)leveltable["drinkpossible"];
        tmp_level.amexpossible = (bool)leveltable["amexpossible"];

        Hashtable leveldata = (Hashtable)leveltable["data"];
        Hashtable flights = (Hashtable)leveldata["flights"];
        tmp_level.flights = new List<LVLFlight>();

        foreach(DictionaryEntry flight in flights) {
          LVLFlight tmp_flight = new LVLFlight();
          tmp_flight.name = flight.Key.ToString();

          Hashtable flighttable = (Hashtable)flight.Value;
          tmp_flight.passengerdelay = Convert.ToInt32(flighttable["passengerdelay"]);
          tmp_flight.departure = (string)flighttable["from"];
          tmp_flight.passengers = new Dictionary<Player.PlayerType, int>();
          tmp_flight.beltdelay = Convert.ToInt32(flighttable["beltdelay"]);
          // The integer maps onto JETSIZE by position (0 SMALL, 1 MEDIUM, 2 BIG); C# also allows
          // other numbers to cast without error.
          tmp_flight.size = (JETSIZE)Convert.ToInt32(flighttable["size"]);
          tmp_flight.multipleluggage = Convert.ToInt32(flighttable["multipleluggage"]);
          tmp_flight.sickallowed = (bool)flighttable["sickallowed"];
          tmp_flight.pickupallowed = (bool)flighttable["pickupallowed"];

          Hashtable passengers = (Hashtable)flighttable["passengers"];
          foreach(DictionaryEntry passenger in passengers) {
            // The key carries the player type after an underscore, so a key ending "_2" with value
            // 5 adds five passengers of type 2. A key without an underscore throws
            // IndexOutOfRangeException, and two keys with the same type number make Add throw.
            string[] pas = passenger.Key.ToString().Split('_');
            tmp_flight.passengers.Add((Player.PlayerType)Convert.ToInt32(pas[1]), Convert.ToInt32(passenger.Value));
          }
          tmp_level.flights.Add(tmp_flight);
        }
        // Flights are ordered by comparing names as strings, so "flight10" sorts before "flight2".
        tmp_level.flights.Sort(delegate(LVLFlight f1, LVLFlight f2) { return f1.name.CompareTo(f2.name); });

        tmp_level.events = new Dictionary<EventManager.EvType, int>();
        Hashtable events = (Hashtable)leveldata["events"];
        foreach(DictionaryEntry myevent in events) {
          // Event keys follow the same pattern as passenger keys: the number after the underscore
          // is the EvType, and the JSON value is stored with it. A repeated type number makes Add
          // throw.
          string[] ev = myevent.Key.ToString().Split('_');
          tmp_level.events.Add((EventManager.EvType)Convert.ToInt32(ev[1]), Convert.ToInt32(myevent.Value));
        }

        tmp_airport.levels.Add(tmp_level);
      }
      // Levels are sorted by numeric id, so a list index equals id minus one only when the ids run
      // 1, 2, 3 and so on without gaps. Saved "level_" keys depend on that match.
      tmp_airport.levels.Sort(delegate(Level l1, Level l2) { return l1.id.CompareTo(l2.id); });

      m_airports.Add(tmp_airport);
    }
    // Airports are sorted by comparing id strings. SetAirportAvailable, SetLevelFinished and all
    // getters index this sorted list directly.
    m_airports.Sort(delegate(Airport a1, Airport a2) { return a1.id.CompareTo(a2.id); });

    // Settings
    Hashtable settings = (Hashtable)gamedata["Settings"];

    // Passengers
    Hashtable setting_passengers = (Hashtable)settings["passengers"];
    // Both lists are created before the loops, so a section with no entries leaves an empty list
    // rather than null.
    m_gamesettings.passengers = new List<GSPassenger>();
    m_gamesettings.luggage = new List<GSLuggage>();
    foreach(DictionaryEntry s_passenger in setting_passengers) {
      GSPassenger tmp_passenger = new GSPassenger();
      tmp_passenger.possibleLuggage = new List<Luggage.LuggageType>();

      // As with flight passengers, the player type is the number after the first underscore of the
      // key.
      string[] ps = s_passenger.Key.ToString().Split('_');
      tmp_passenger.type = (Player.PlayerType)Convert.ToInt32(ps[1]);

      Hashtable passengersettings = (Hashtable)s_passenger.Value;

      // Luggage
      string luggagetypes = (string)passengersettings["luggage"];
      // Luggage types come as comma-separated numbers, for example "1,4" yields types 1 and 4. An
      // empty entry, such as one left by a trailing comma, throws FormatException.
      string[] luggagearray = luggagetypes.Split(',');
      foreach(string s in luggagearray) {
        tmp_passenger.possibleLuggage.Add((Luggage.LuggageType)Convert.ToInt32(s));
      }
      tmp_passenger.patiencelosefactor = Convert.ToDouble(passengersettings["patiencelosefactor"]);
      // Speed is narrowed from double to float, while patiencelosefactor keeps double precision.
      tmp_passenger.speed = (float)Convert.ToDouble(passengersettings["speed"]);

      m_gamesettings.passengers.Add(tmp_passenger);
    }

    // Luggage
    Hashtable setting_luggage = (Hashtable)settings["luggage"];
    foreach(DictionaryEntry s_luggage in setting_luggage) {
      GSLuggage tmp_luggage = new GSLuggage();

      string[] lt = s_luggage.Key.ToString().Split('_');
      tmp_luggage.type = (Luggage.LuggageType)Convert.ToInt32(lt[1]);
      // The value under each luggage key is the maximum later returned by
      // GetAvailableColorsForLuggage.
      tmp_luggage.max = Convert.ToInt32(s_luggage.Value);

      m_gamesettings.luggage.Add(tmp_luggage);
    }

    // Because this is the only yield, the whole decode completes during the StartCoroutine call,
    // and the coroutine finishes one frame later.
    yield return null;
  }

  // ====================================================================
  // Init
  // ====================================================================
  public IEnumerator Initialize() {
    // Get First RUN
    m_firstrun = PlayerPrefs.GetInt("firstrun", 0) == 0;
    // The flag is stored at once, so the next launch reads 1 and IsFirstrun is false from then on.
    if(m_firstrun) PlayerPrefs.SetInt("firstrun", 1);

    // Waiting on the nested coroutine makes sure m_initialized is set only after DecodeJSON has
    // finished. Callers should yield on Initialize before using any getter.
    yield return StartCoroutine(DecodeJSON());
    m_initialized = true;
    yield break;
  }

  // ====================================================================
  // Save / Load
  // ====================================================================
  private void SaveAvailableAirport(int airportid) {
    // Stores an unlock flag keyed by list index, for example "airport_0" for the first airport in
    // the sorted list. Only SetAirportUnavailable writes it back to 0.
    PlayerPrefs.SetInt("airport_"+airportid, 1);
  }
  // ====================================================================
  private void SaveFinishedLevel(int airportid, int levelid) {
    // The key combines both zero-based indices, for example airport 1 and level 3 give
    // "level_1_3". DecodeJSON reads the same key shape using id minus one.
    PlayerPrefs.SetInt("level_"+airportid+"_"+levelid, 1);
  }
  // ====================================================================
  private bool GetAirportAvailable(int airportid) {
    // Any stored value other than 1, including a missing key, counts as locked.
    return PlayerPrefs.GetInt("airport_"+airportid, 0) == 1;
  }
  // ====================================================================
  private bool GetLevelFinished(int airportid, int levelid) {
    return PlayerPrefs.GetInt("level_"+airportid+"_"+levelid, 0) == 1;
  }

  // ====================================================================
  // Set functions
  // ====================================================================
  public void SetLevelFinished() {
    try {
      // Level is a struct, so this is a copy. It is changed and then assigned back, because
      // without the write-back the list would keep finished as false.
      Level tmp = m_airports[m_currentairport].levels[m_currentlevel];
      tmp.finished = true;
      m_airports[m_currentairport].levels[m_currentlevel] = tmp;
      // The flag is saved under the current indices, which DecodeJSON later reads back through id
      // minus one.
      SaveFinishedLevel(m_currentairport, m_currentlevel);
    }
    catch(ArgumentOutOfRangeException e) {
      // A bad index is only logged. Nothing is rethrown, and since the indexing comes first, no
      // flag is saved.
      LogHandler.fatal(e.Message);
    }
  }

  // ====================================================================
  // ====================================================================
  public void SetAirportAvailable() {
    // Unlocks whichever airport CurrentAirport points at, which is how shop and code-redemption
    // successes reach the chosen airport.
    SetAirportAvailable(m_currentairport);
  }
  // ====================================================================
  public void SetAirportAvailable(int airportid) {
    try {
      // Uses the same copy, change and write-back steps as SetLevelFinished, because Airport is
      // also a struct.
      Airport tmp = m_airports[airportid];
      tmp.available = true;
      m_airports[airportid] = tmp;
      SaveAvailableAirport(airportid);
    }
    catch(ArgumentOutOfRangeException e) {
      LogHandler.fatal(e.Message);
    }
  }
  // ====================================================================
  public void SetAirportUnavailable(int airportid) {
    try {
      Airport tmp = m_airports[airportid];
      tmp.available = false;
      m_airports[airportid] = tmp;
      // Writes 0 rather than deleting the key; GetAirportAvailable treats 0 the same as a missing
      // key.
      PlayerPrefs.SetInt("airport_"+airportid, 0);
    }
    catch(ArgumentOutOfRangeException e) {
      LogHandler.fatal(e.Message);
    }
  }

  // ====================================================================
  // Get Airport
  // ====================================================================
  public Airport GetAirport() {
    // There is no range check, so a bad index throws ArgumentOutOfRangeException to the caller;
    // the same holds for all getters below.
    return m_airports[m_currentairport];
  }
  // ====================================================================
  public Airport GetAirport(int airportid) {
    return m_airports[airportid];
  }
  // ====================================================================
  public Airport GetNextAirport() {
    // Throws when the current airport is the last one in the list.
    return m_airports[m_currentairport + 1];
  }

  // ====================================================================
  // Get Level
  // ====================================================================
  public Level GetLevel() {
    return m_airports[m_currentairport].levels[m_currentlevel];
  }
  // ====================================================================
  public Dictionary<int,bool> GetAllLevelFinishedStatus(int airportid) {
    // Maps each zero-based level index to its finished flag. For example, three levels with only
    // the first done give {0: true, 1: false, 2: false}.
    Dictionary<int,bool> levelstatus = new Dictionary<int, bool>(GetLevelCount(airportid));
    for(int i = 0; i < GetLevelCount(airportid); ++i) {
      levelstatus.Add(i, m_airports[airportid].levels[i].finished);
    }
    return levelstatus;
  }
  // ====================================================================
  public Level GetLevel(int levelid) {
    return m_airports[m_currentairport].levels[levelid];
  }
  // ====================================================================
  public Level GetLevel(int airportid, int levelid) {
    return m_airports[airportid].levels[levelid];
  }

  // ====================================================================
  // Get Flight
  // ====================================================================
  public LVLFlight GetFlight() {
    return m_airports[m_currentairport].levels[m_currentlevel].flights[m_currentflight];
  }
  // ====================================================================
  public LVLFlight GetFlight(int flightid) {
    return m_airports[m_currentairport].levels[m_currentlevel].flights[flightid];
  }
  // ====================================================================
  public LVLFlight GetFlight(int airportid, int levelid, int flightid) {
    return m_airports[airportid].levels[levelid].flights[flightid];
  }
  // ====================================================================
  public List<LVLFlight> GetAllFlights() {
    // Returns the level's own list, so changes the caller makes to it affect the stored level.
    return m_airports[m_currentairport].levels[m_currentlevel].flights;
  }
  // ====================================================================
  public List<LVLFlight> GetAllFlights(int airportid, int levelid) {
    return m_airports[airportid].levels[levelid].flights;
  }
  // ====================================================================
  public int GetAirportCount() {
    return m_airports.Count;
  }
  public int GetLevelCount() {
    return GetLevelCount(m_currentairport);
  }
  public int GetLevelCount(int airportid) {
    return m_airports[airportid].levels.Count;
  }

  // ====================================================================
  // Other
  // ====================================================================
  public List<Luggage.LuggageType> GetLuggageForPassengerType(Player.PlayerType type) {
    // If several settings entries share the type, the last match wins. With no match, an empty new
    // list is returned. A match returns the stored list itself, so changes by the caller alter the
    // settings.
    List<Luggage.LuggageType> ret = new List<Luggage.LuggageType>();
    foreach(GSPassenger tmp in m_gamesettings.passengers) {
      if(tmp.type == type) {
        ret = tmp.possibleLuggage;
      }
    }
    return ret;
  }
  // ====================================================================
  public int GetPassengerCount(LVLFlight flight) {
    int amount = 0;
    // Adds up the per-type counts, for example {type 0: 3, type 2: 4} gives 7.
    foreach(KeyValuePair<Player.PlayerType, int> kvp in flight.passengers) {
      amount += kvp.Value;
    }
    return amount;
  }
  // ====================================================================
  public int GetLevelPassengerCount() {
    int amount = 0;
    // Sums GetPassengerCount over every flight of the current level.
    foreach(LVLFlight f in GetLevel().flights) {
      amount += GetPassengerCount(f);
    }
    return amount;
  }
  // ====================================================================
  public int GetLevelFlightCount() {
    // Counts by enumerating the flights, which gives the same result as the list's Count.
    int amount = 0;
    foreach(LVLFlight f in GetLevel().flights) {
      amount++;
    }
    return amount;
  }
  // ====================================================================
  public List<Player.PlayerType> GetPassengersForFlight(LVLFlight flight) {
    // Expands the counts into one entry per passenger, in the dictionary's enumeration order. For
    // example, {type 1: 2, type 3: 1} gives [1, 1, 3].
    List<Player.PlayerType> players = new List<Player.PlayerType>();
    foreach(KeyValuePair<Player.PlayerType, int> kvp in flight.passengers) {
      for(int i = 0; i < kvp.Value; ++i) {
        players.Add(kvp.Key);
      }
    }
    return players;
  }
  // ====================================================================
  public GSPassenger GetPassenger(Player.PlayerType type) {
    foreach(GSPassenger c in m_gamesettings.passengers) {
      if(c.type == type) {
        return c;
      }
    }
    // An unknown type falls back to the first passenger settings entry; an empty list throws here.
    return m_gamesettings.passengers[0];
  }
  // ====================================================================
  public bool CanLuggageBeCarriedByPlayerType(Player.PlayerType type_p, Luggage.LuggageType type_l) {
    // Returns true only when an entry for that passenger type lists the luggage type.
    foreach(GSPassenger g in m_gamesettings.passengers) {
      if(g.type == type_p && g.possibleLuggage.Contains(type_l))
        return true;
    }
    return false;
  }
  // ====================================================================
  public int GetAvailableColorsForLuggage(Luggage.LuggageType type) {
    // Returns max from the first matching luggage entry, or 0 when the type has no entry.
    foreach(GSLuggage g in m_gamesettings.luggage) {
      if(g.type == type)
        return g.max;
    }
    return 0;
  }

  // ====================================================================
  // Properties
  // ====================================================================
  public bool IsInitialized { get { return m_initialized; } }
  /// <summary>
  /// The setters do no range check; a bad value only shows up when a getter indexes with it.
  /// </summary>
  public int CurrentAirport { get { return m_currentairport; } set { m_currentairport = value; } }
  public int CurrentLevel { get { return m_currentlevel; } set { m_currentlevel = value; } }
  public bool IsFirstrun { get { return m_firstrun; } }

  // ====================================================================
  // Enums
  // ====================================================================
  public enum JETSIZE {
    SMALL,
    MEDIUM,
    BIG
  };

  // ====================================================================
  // Structs
  // ====================================================================
  public struct GSLuggage {
    public Luggage.LuggageType type;
    public int max;
  };
  // ====================================================================
  public struct GSPassenger {
    public Player.PlayerType type;
    public List<Luggage.LuggageType> possibleLuggage;
    public float speed;
    public double patiencelosefactor;
  };
  // ====================================================================
  public struct GameSettings {
    public List<GSPassenger> passengers;
    public List<GSLuggage> luggage;
  }
  // ====================================================================
  public struct LVLFlight {
    /// <summary>
    /// Passenger count per player type, filled from the flight's "passengers" table in DecodeJSON.
    /// </summary>
    public Dictionary<Player.PlayerType, int> passengers;
    /// <summary>
    /// Taken from the flight's "from" field in the JSON.
    /// </summary>
    public string departure;
    public string name;
    public int beltdelay;
    public int multipleluggage;
    public JETSIZE size;
    public bool sickallowed;
    public bool pickupallowed;
    // delay of passenger beginning
    public int passengerdelay;
  }
  // ====================================================================
  public struct Level {
    public string name;
    public int id;
    public int duty;
    public string scenename;
    public List<LVLFlight> flights;
    public Dictionary<EventManager.EvType, int> events;
    /// <summary>
    /// Set from PlayerPrefs on load and changed by SetLevelFinished.
    /// </summary>
    public bool finished;
    public int maxeventtime;
    public int graceperiod;
    public int beltspeed;
    public int maxtrolleys;
    public int maxluggage;
    public int goaltype;
    public int goalnumber;
    public bool garbagepossible;
    public bool toiletpossible;
    public bool drinkpossible;
    public bool amexpossible;
  }
  // ====================================================================
  public struct Airport {
    /// <summary>
    /// Kept as a string. DecodeJSON converts it to an int to build PlayerPrefs keys, and sorting
    /// compares it as text.
    /// </summary>
    public string id;
    public string translation_id;
    public string name;
    /// <summary>
    /// True when the JSON or the stored unlock flag says so; changed at runtime by
    /// SetAirportAvailable and SetAirportUnavailable.
    /// </summary>
    public bool available;
    public bool special;

    public List<Level> levels;
  }

  // ====================================================================
  // Preferences
  // ====================================================================
  public struct Preferences {
    public float volume_music;
    public float volume_sfx;
    public bool mute;
  }
}
