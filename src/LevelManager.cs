/*
 * Builds and runs one level of the game: CreateLevel attaches the input, door, luggage, player,
 * target, event and flight managers to this object. It then configures them from the current level
 * record, starts music, flights and tutorials, and sets GlobalSpeed to 1. BuildLevel, awaited from
 * CreateLevel, wires components onto named scene objects and reads marker positions. Pause,
 * Unpause, end, restart, next-level and back-to-menu calls forward to the same managers, and the
 * getters expose them and the markers to other code.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
	//for events
	public delegate void SpeedChange(float speed);
	/// <summary>
	/// Raised by the GlobalSpeed setter with the new value; being static, subscribers need no
	/// reference to a LevelManager instance.
	/// </summary>
	public static event SpeedChange OnSpeedChange;
	
	//####################################################
	//#                                                  #
	//#                  private Members                 #
	//#                                                  #
	//####################################################
	
	//submanager
	private LuggageManager 		m_luggagemanager=null;
	/// <summary>
	/// These references are assigned in CreateLevel, and the waiting area and spalier in
	/// BuildLevel; until then they are null, so the getters, Pause and Unpause depend on
	/// CreateLevel having run.
	/// </summary>
	private DoorManager 		m_doormanager=null;
	private PlayerManager 		m_playermanager=null;
	private TargetManager 		m_targetmanager=null;
	private InputManager 		m_inputmanager=null;
	private EventManager 		m_eventmanager=null;
	private LevelMenuManager 	m_levelmenu=null;
	private FlightManager 		m_flightmanager=null;
	private WaitingArea 		m_waitingarea=null;
	private Spalier				m_spalier=null;
	
	//GLOBAL BOOLEANS
	private bool 	m_levelcreated=false;
	/// <summary>
	/// Only mirrors Pause and Unpause; nothing here reads it except IsPaused.
	/// </summary>
	private bool 	m_ispaused=false;
	
	//LEVELMARKERS
	private Vector3	m_exitmarker=new Vector3();
	private Vector3	m_entrymarker=new Vector3();
	private List<LevelExtra>	m_extras=null;
	private Transform			m_extramarker=null;
	private Vector3	m_startmarker=new Vector3();

	//GLOBAL SREAMTING VALUES
	private float 	m_globalspeed;
	
	
	void Start()
	{
		
	}
	
	void Update()
	{

	}
	
	//INITIALIZES THE LEVEL
	public IEnumerator CreateLevel()
	{
		// Sound effects are loaded up front; BackToMenu unloads them again.
		GlobalManager.GetSoundManager.LoadSFXFiles();
		
		// Cleared at each start, since BackToMenu sets it and the same instance could otherwise
		// report exiting.
		IsExiting = false;
		
		//CREATE THE INPUTMANAGER
		m_inputmanager = this.gameObject.AddComponent<InputManager>();
		
		// The loop yields one frame at a time until m_levelmenu is assigned, which in this class
		// happens only through the LevelMenu setter; there is no timeout.
		Object.Instantiate(Resources.Load("Prefabs/Menu/LevelMenu"));
		while(m_levelmenu == null)
			yield return null;
		
		
		GlobalPatienceFactor = 1.0f;
		
		SaveManager.Level actuallevel = GlobalManager.GetSavemanager.GetLevel();
		// The first matching airport wins: a name match is checked before the id "6" test, and an
		// airport matching none keeps whatever music is already playing.
		if(GlobalManager.GetSavemanager.GetAirport().name == "Savonlinna" ||
		   GlobalManager.GetSavemanager.GetAirport().name == "Maastricht Aachen")
		{
			GlobalManager.GetSoundManager.StopMusic();
		}
		else if(GlobalManager.GetSavemanager.GetAirport().name == "Sylt")
		{
			GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.SYLT);
		}
		else if(GlobalManager.GetSavemanager.GetAirport().name == "Princess Juliana")
		{
			GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.JULIANA);
		}
		else if(GlobalManager.GetSavemanager.GetAirport().name == "Phi Phi Island")
		{
			GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.PHIPHI);
		}
		else if(GlobalManager.GetSavemanager.GetAirport().id == "6")
		{
			GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.COLOGNE);
		}
		//CREATE THE MANAGER IN CORRECT ORDER!!!
		m_doormanager = 	this.gameObject.AddComponent<DoorManager>();
		
		m_luggagemanager = 	this.gameObject.AddComponent<LuggageManager>();
		
		m_playermanager = 	this.gameObject.AddComponent<PlayerManager>();
		if(GlobalManager.GetSavemanager.GetAirport().name == "Maastricht Aachen")
		{
			// For that airport the scene must contain an object named "violonist" carrying a
			// Violonist component, or this line throws.
			m_playermanager.CurrentViolonist = GameObject.Find("violonist").GetComponent<Violonist>();
		}
		
		m_targetmanager = 	this.gameObject.AddComponent<TargetManager>();
		
		m_eventmanager = this.gameObject.AddComponent<EventManager>();
		
		m_flightmanager = this.gameObject.AddComponent<FlightManager>();

		// Awaited so belts, doors, targets and markers exist before flights are created and the
		// belt count is read.
		yield return StartCoroutine(BuildLevel());
		
		GlobalManager.GetSoundManager.PlayAtmo();

		m_flightmanager.CreateFlights();
		
		// beltspeed 10 gives a belt speed of 2, and 15 gives 2.5.
		m_luggagemanager.SetBeltSpeed(1 + actuallevel.beltspeed / 10f);
		
		// The event manager is initialized before any type is enabled, and SetStartingList runs
		// only after the types, max time and grace period are set.
		m_eventmanager.Initialize();
		
		// Each entry of the level's events map enables one event type with its paired integer.
		foreach (KeyValuePair<EventManager.EvType, int> myevent in actuallevel.events) {
			m_eventmanager.SetTypePossible(myevent.Key, myevent.Value);
		}
		
		m_eventmanager.EventMaxTime = actuallevel.maxeventtime;
		m_eventmanager.GracePeriod = actuallevel.graceperiod;
		m_eventmanager.SetStartingList();
		
		//load level goalsettings
		GlobalManager.GetGameProgress.LoadLevelGoal(actuallevel);
		
		// Not awaited: initial landings run alongside the rest of setup, given a 1.0 argument and
		// the number of belts found by BuildLevel.
		StartCoroutine(m_flightmanager.LandInitialFlights(1.0f, m_luggagemanager.Belts.Count));
		
		if(actuallevel.amexpossible)
		{
			// Spawned only when the level allows it; the airport with id "6" gets the clown
			// prefab, every other airport the amex prefab.
			if(GlobalManager.GetSavemanager.GetAirport().id != "6")
			{
				Instantiate(Resources.Load("Prefabs/amex"));
			}
			else
			{
				Instantiate(Resources.Load("Prefabs/clown"));
			}
		}
		
		//remove everythin old from memory
		System.GC.Collect();
		
		//SHOW TUTS
		StartCoroutine( ShowTutorials( GlobalManager.GetSavemanager.GetAirport().name, actuallevel.id ) );
		
		
		//ACHIEVEMENTS
		if(actuallevel.duty == 1)
		{
			// Set explicitly both ways so a value left over from an earlier level does not carry
			// into this one.
			GlobalManager.Achievements.DutyLevelStarted = true;
		}
		else
		{
			GlobalManager.Achievements.DutyLevelStarted = false;
		}
		GlobalManager.Achievements.ResetPianoType();
		
		//START THE LEVEL
		GlobalSpeed = 1;
		// Flipped last, after GlobalSpeed = 1 has notified subscribers, so IsCreated is true only
		// once setup is complete.
		m_levelcreated = true;
	}

	
	private IEnumerator ShowTutorials( string airportname, int level )
	{
		// Sylt levels 2 and 3 hand the delay to the tutorial's own coroutine and return at once;
		// Savonlinna level 1 waits 10 seconds here before showing the patience tutorial.
		if( airportname == "Sylt" )
		{ 
			if( level == 2 )
			{
				StartCoroutine( GlobalManager.GetTutorial.ShowTutorialAfterSeconds( TutorialType.TUT_FLIGHTINFO,10 ) );			
			}
			else if( level == 3 )
			{
				StartCoroutine( GlobalManager.GetTutorial.ShowTutorialAfterSeconds( TutorialType.TUT_TWO_CLICK,10 ) );			
			}
		}
		else if( airportname == "Savonlinna" && level == 1 )
		{
			yield return new WaitForSeconds(10);
			GlobalManager.GetTutorial.ShowTutorial( TutorialType.TUT_PATIENCE );
		}
	}
	
	
	
	//-----------------------------------------
	//   LEVEL PAUSE
	//-----------------------------------------
	public void Pause()
	{
		// Players, belts and events are paused together; Unpause reverses the same three in the
		// same order.
		m_ispaused = true;
		m_playermanager.PauseAllPlayers();
		m_luggagemanager.PauseAllBelts();
		m_eventmanager.Pause();
	}

	public void Unpause()
	{
		m_ispaused = false;
		m_playermanager.UnpauseAllPlayers();
		m_luggagemanager.UnpauseAllBelts();
		m_eventmanager.UnPause();
	}
	
	//-----------------------------------------
	//   LEVEL END
	//-----------------------------------------
	public void EndLevel()
	{
		// Achievements are saved before the result screen is shown; the screen gets whether the
		// level goal was fulfilled.
		GlobalManager.Achievements.Save();
		StartCoroutine(GlobalManager.GetLevel.LevelMenu.ShowResultScreen(GlobalManager.GetGameProgress.GoalFulfilled()));
	}
	
	public void BackToMenu()
	{
		// IsExiting is set first, and the score is reset before progress is saved, so the saved
		// progress holds the reset score.
		IsExiting = true;
		GlobalManager.GetSoundManager.StopAtmo();
		GlobalManager.GetSoundManager.UnloadSFXFiles();
		GlobalManager.GetGameProgress.ResetScore();
		DestroyLevel();
		GlobalManager.GetGameProgress.Save();
		GlobalManager.EndLevel();
	}
	
	public void RestartLevel()
	{
		GlobalManager.GetGameProgress.ResetScore();
		DestroyLevel();
		// Reloads the currently loaded scene asynchronously after the managers are destroyed.
		Application.LoadLevelAsync(Application.loadedLevel);
	}
	
	public void NextLevel()
	{
		GlobalManager.GetGameProgress.ResetScore();
		DestroyLevel();
		// Loads the scene named by the save manager's current level record.
		Application.LoadLevelAsync(GlobalManager.GetSavemanager.GetLevel().scenename);
	}
	

	
	private void DestroyLevel()
	{
		// Destroys the manager components; the input manager is unloaded through its own Unload
		// instead of being destroyed.
		Destroy(m_doormanager);
		Destroy(m_luggagemanager);
		Destroy(m_playermanager);
		Destroy(m_targetmanager);
		m_inputmanager.Unload();
		Destroy(m_eventmanager);
		Destroy(m_flightmanager);
		Destroy(m_levelmenu);
	}

	//INITIALIZES LEVELENTITIES
	//EACH VARIABLE GETS INSTANTIATED HERE
	private IEnumerator BuildLevel()
	{
		// A non-empty GlobalManager.SceneToLoad takes priority over the loaded scene's name when
		// naming belts.
		string scenename = string.Empty;
		
		if(!string.IsNullOrEmpty(GlobalManager.SceneToLoad)) {
			scenename = GlobalManager.SceneToLoad;
		} else {
			scenename = Application.loadedLevelName;
		}
		
		//INITIALIZE INGAME STUFF
		GameObject entry = GameObject.Find("entry");
		// "entry" must exist or this throws; "exit" below is optional and its Door is marked as an
		// exit.
		entry.AddComponent<Door>();

		if(GameObject.Find("exit") != null)
		{
			GameObject exit = GameObject.Find("exit");
			exit.AddComponent<Door>().Exit = true;
		}
		
		// Finds belt_01 to belt_09 and stops at the first missing one, so belts must be numbered
		// without gaps; with belt_03 absent, belt_04 is never found.
		for (int i=1;i<10;i++)
		{
			GameObject go = GameObject.Find ("belt_0"+i);
			if(go != null)
			{
				Belt b = go.AddComponent<Belt>();
				b.Name = scenename + "_" + i;
				// E.g. in scene "X", belt_02 gets the name "X_2" and needs the marker
				// Repairpoint_X_2, otherwise .transform throws.
				b.Repairpoint = GameObject.Find("/Level/Worldmarkers/Repairpoint_"+b.Name).transform;
			}
			else
			{
				break;
			}
		}
		
		GameObject target = GameObject.Find("Targetzones");
		// Every direct child of Targetzones becomes a Target; deeper descendants are not visited.
		for(int i=0;i<target.transform.GetChildCount();i++)
		{
			GameObject child = target.transform.GetChild(i).gameObject;
			child.AddComponent<Target>();
		}
		
		// WaitingArea is required and initialized immediately; SpalierArea is optional and leaves
		// Spalier null if absent.
		m_waitingarea = GameObject.Find("WaitingArea").AddComponent<WaitingArea>();
		m_waitingarea.Initialize();
		
		GameObject spalier = GameObject.Find ("SpalierArea");
		if(spalier != null)
		{
			m_spalier = spalier.GetComponent<Spalier>();
		}
		
		
		// The Entry, Exit, Extra and Start markers are required; only Entry and Exit get target
		// components, the other two are just read.
		GameObject entrypoint = GameObject.Find("/Level/Worldmarkers/Entry");
		entrypoint.AddComponent<Entrytarget>();
		m_entrymarker = entrypoint.transform.position;
		
		GameObject exitpoint = GameObject.Find("Level/Worldmarkers/Exit");
		exitpoint.AddComponent<Exittarget>();
		m_exitmarker = exitpoint.transform.position;
		
		GameObject ex = GameObject.Find("Level/Worldmarkers/Extra");
		m_extramarker = ex.transform;
		
		GameObject st = GameObject.Find ("Level/Worldmarkers/Start");
		m_startmarker = st.transform.position;

		GameObject dutyexit = GameObject.Find ("Level/Worldmarkers/DutyExit");
		// DutyExit is optional and gets an Exittarget only when present.
		if(dutyexit != null) {
			dutyexit.AddComponent<Exittarget>();
		}
		
		// Read from the Beltspeed component on Level/Belts, which must exist.
		BeltCorrector  = GameObject.Find("Level/Belts").GetComponent<Beltspeed>().corrector;
		
		// Yields one frame before CreateLevel continues.
		yield return null;
	}

	//########################################
	//#         Getter + Setter              #
	//########################################
	
	//GET LUGGAGE MANAGER
	public LuggageManager Luggage{
		get { return m_luggagemanager; }
	}
	
	//GET DOOR MANAGER
	public DoorManager Doors{
		get { return m_doormanager; }
	}
	
	//GET PLAYER MANAGER
	public PlayerManager Players{
		get { return m_playermanager; }
	}
	
	//GET TARGET MANAGER
	public TargetManager Targets{
		get { return m_targetmanager; }
	}
	
	//GET EVENT MANAGER
	public EventManager Events{
		get { return m_eventmanager; }
	}
	
	//GET FLIGHT MANAGER
	public FlightManager Flights{
		get { return m_flightmanager; }
	}
	
	//GET LEVEL MENU
	public LevelMenuManager LevelMenu{
		get { return m_levelmenu; }
		// The only setter among the manager getters; assigning it ends CreateLevel's wait loop.
		set { m_levelmenu=value; }
	}
	
	//GET INPUTMANAGER
	public InputManager InputManager{
		get { return m_inputmanager; }
	}
	
	//GET WAITING AREA
	public WaitingArea WaitingArea{
		get { return m_waitingarea; }
	}
	
	//GET SPALIER
	public Spalier Spalier{
		get { return m_spalier; }
	}
	
	//IS LEVEL CREATED
	public bool IsCreated{
		get { return m_levelcreated; }
	}
	
	//GET LEVEL ENTRY
	public Vector3 LevelEntry{
		get { return m_entrymarker; }
	}
	
	//GET LEVEL EXIT
	public Vector3 LevelExit{
		get { return m_exitmarker; }
	}
	
	//GET LEVEL EXTRAS
	public Transform LevelExtra{
		get { return m_extramarker; }
	}
	
	//GET LEVEL START
	public Vector3 LevelStart{
		get { return m_startmarker; }
	}

	//IS EXITING
	public bool IsExiting{get;private set;}
	
	//IS PAUSED
	public bool IsPaused{
		get { return m_ispaused; }
	}
	
	//GET BELTSPEED CORRECTOR
	public float BeltCorrector{get;private set;}
	
	/// <summary>
	/// Gets or sets the global patience factor which affects the time needed until a passenger gets impatient.
	/// </summary>
	/// <value>
	/// The global patience factor where smaller then 1 the passenger needs more time and higher 1.
	/// </value>
	public float GlobalPatienceFactor{get;set;}
	
	public Exit DutyExit{get;set;}
	
	public Exit NormalExit{get;set;}
	
	public float GlobalSpeed
	{
		get
		{
			return m_globalspeed;	
		}
		set
		{
			m_globalspeed = value;
			// Checked because invoking an event with no subscribers would throw.
			if(OnSpeedChange != null)
			{
				OnSpeedChange(value);	
			}
		}
	}
	
}
