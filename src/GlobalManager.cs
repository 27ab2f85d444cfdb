using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalManager : MonoBehaviour { // explicit creation via InitManager
	
	private static string ms_Name = "GlobalManager"; // the name of the game object
    private static GlobalManager ms_Instance; // Singleton
    private static GameObject ms_Container; // Singleton
	private static bool m_bInitialized = false; // has init been called?
	private static bool m_lInitialized = false; // has the level been setup?
	
	// Managers:
	private MenuManager m_menumanager;
	private LevelManager m_level; // level
	private SaveManager m_save;
	private ShopManager m_shop;
	private LevelProgressManager m_progress;
	private SoundManager m_sound;
	private GCManager m_gamecenter;
	private GreeManager m_gree;
    private TutorialManager m_tutorial;
	private AchievementsManager m_achievements;
    public static GameObject GOLoadingScreen { get; set; }
    public static string SceneToLoad {get; set;}

    #region getters
    public static GlobalManager GetInstance
    {
        get
        {
            return ms_Instance;
        }
    }
    public static LevelManager GetLevel
    {
        get
        {
            return GetInstance.m_level;
        }
    }
    public static AchievementsManager Achievements
    {
        get
        {
            return GetInstance.m_achievements;
        }
    }
    public static GreeManager GetGree
    {
        get
        {
            return GetInstance.m_gree;
        }
    }
    public static GCManager GetGamecenter
    {
        get
        {
            return GetInstance.m_gamecenter;
        }
    }
	public static MenuManager GetMenu
	{
		get
		{
			return GetInstance.m_menumanager;
		}
	}
    public static TutorialManager GetTutorial
    {
        get
        {
            return GetInstance.m_tutorial;
        }
    }
	public static SaveManager GetSavemanager
	{
		get
		{
			return GetInstance.m_save;
		}
	}
    public static ShopManager GetShopmanager
    {
        get
        {
            return GetInstance.m_shop;
        }
    }
	public static LevelProgressManager GetGameProgress
	{
		get{
			return GetInstance.m_progress;
		}
	}
	public static SoundManager GetSoundManager
	{
		get
		{
			return GetInstance.m_sound;
		}
	}
	#endregion
	
	#region unity
    /// <summary>
    /// Registers the singleton, adds the game's audio listener and keeps this object across scene
    /// loads. A later instance would overwrite ms_Instance.
    /// </summary>
    void Awake()
    {
        ms_Instance = this;
        ms_Container = gameObject;
        ms_Container.AddComponent<AudioListener>();
        DontDestroyOnLoad(gameObject);
        // Looked up again as each menu or level starts; stays null if the scene has no
        // "LoadingScreen", and callers check for that.
        GOLoadingScreen = GameObject.Find("LoadingScreen");
	}
	
	// Use this for initialization
	void Start () 
	{
		// intentionally left empty
	}
	
	// Update is called once per frame
	void Update () 
	{
		// intentionally left empty
	}
	#endregion
	
	#region privates
	/// <summary>
	/// Coroutine that adds the shared managers to the container once; the null checks make a second
	/// call after returning to the menu reuse what exists and only re-enable the menu.
	/// </summary>
	IEnumerator CreateMembers() // manager that do not alter themselves
	{
		if(m_gree == null)
		{
			m_gree = ms_Container.AddComponent<GreeManager>();
		}
		if(m_achievements == null)
		{
			m_achievements = ms_Container.AddComponent<AchievementsManager>();
		}
		if(m_level == null)
		{
			m_level = ms_Container.AddComponent<LevelManager>();
		}
        if (m_tutorial == null)
        {
            m_tutorial = ms_Container.AddComponent<TutorialManager>();
        }
		// Save must be ready before anything reads airports or notices, so the coroutine waits on
		// its IsInitialized flag before going on.
		if(m_save == null)
		{
			m_save = ms_Container.AddComponent<SaveManager>();
			StartCoroutine(m_save.Initialize());
			while(!m_save.IsInitialized)
			{
				yield return null;
			}
		}
		if(m_sound == null)
		{
			m_sound = ms_Container.AddComponent<SoundManager>();
			m_sound.Initialize();
			while(!m_sound.IsInitialized)
			{
				yield return null;
			}
		}
		// Runs on every call, so the title music restarts each time the menu is built again.
		m_sound.PlayMusic(SoundManager.Music.TITLE_2);
		if(m_shop == null)
		{
			m_shop = ms_Container.AddComponent<ShopManager>();
            while (!m_shop.IsInitialized)
            {
                yield return null;
            }
		}
		if(m_menumanager == null)
		{
			// The menu manager lives on the scene's "BusyBagMenu" object, not on the container, so
			// it is looked up rather than added.
			m_menumanager = GameObject.Find("BusyBagMenu").GetComponent<MenuManager>();
		}
		m_menumanager.enabled = true;
		
		// Set last: IsInitialized only turns true after every wait above has finished.
		m_bInitialized = true;
		yield return null;
	}

    /// <summary>
    /// Removes the menu manager first, so the GetMenu getter must not be used while a level runs.
    /// </summary>
    IEnumerator CreateLevel() // manager that are specific to a level
    {
		Destroy(m_menumanager);

		if(m_progress == null)
		{
			m_progress = ms_Container.AddComponent<LevelProgressManager>();
			m_progress.Initialize();
		}
		// Level creation runs as a nested coroutine; m_lInitialized stays false until it has fully
		// finished.
		yield return StartCoroutine(m_level.CreateLevel());
		m_lInitialized = true;
	}
    public static void NewLevel() // should be called before a new level
    {
		// Cleared before starting, so IsLevelInitialized reads false while the new level is being
		// built.
		m_lInitialized = false;
		GOLoadingScreen = GameObject.Find("LoadingScreen");
		GetInstance.StartCoroutine(GetInstance.CreateLevel());
	}
	
	public static void NewMenu() 
	{
		GOLoadingScreen = GameObject.Find("LoadingScreen");
		GetInstance.StartCoroutine(GetInstance.CreateMembers());
	}
	
	/// <summary>
	/// Records the target scene in SceneToLoad and loads the "load" scene, which is expected to
	/// read it.
	/// </summary>
	public static void EndLevel()
	{
		SceneToLoad = "menu";
		Application.LoadLevelAsync("load");
	}
	#endregion
	
	public void Create() // when gm is preset
	{
		// intentionally left empty
	}
	public bool IsInitialized() // are all components initialized?
	{
		return m_bInitialized;
	}
	
	public bool IsLevelInitialized() // is a new level initialized?
	{
		return m_lInitialized;
	}
	
	
}
