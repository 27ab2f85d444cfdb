using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

// Class that manages all the player-interactions (clicks, targets, moves)
public class PlayerManager : MonoBehaviour
{
    #region EVENTS

    public delegate void JokerEventStarted();
    public static event JokerEventStarted OnJokerEventStarted;
    public delegate void JokerEventStopped();
    public static event JokerEventStopped OnJokerEventStopped;

    #endregion

    #region MEMBERS

    /// <summary>
    /// Window in seconds, before GlobalSpeed scaling, in which a second click on another player
    /// counts as a pairing click; Update counts it down only while a pairing is pending.
    /// </summary>
    private const float m_dclickstandard = 2f; // The standard time of a double click

    private List<Player> m_players; // This list contains every active player in the level
    /// <summary>
    /// Null whenever nobody is at a LevelExtra; the UsingExtra setter sets it together with
    /// m_levelextraused.
    /// </summary>
    private Player m_extrauser; // This is a reference to the player who uses a LevelExtra at the moment
    private Player m_selectedplayer; // This is a reference to the player, which is currently selected
    /// <summary>
    /// Kept apart from m_selectedplayer, which is not nulled on unselect; GetSelectedPlayer relies
    /// on this flag to return null.
    /// </summary>
    private bool m_isplayerselected; // Is any player selected?
    private float m_passengerdelay; // The delay between spawning a passenger
    private bool m_levelextraused; // Indicates wheter or not a LevelExtra is currently used

    // Extra persons
    private bool m_engineerspawned; // Indicates wheter an enigneer is already spawned or not    
    private bool m_copspawned; // Indicates wheter a cop is already spawned or not    
    private Player m_sickperson; // Reference to the sick person in the level    
    private bool m_sickhasspawned; // Indicates wheter the sick person is already spawned or not    
    private Player m_pickupperson;
    private bool m_pickupspawned;

    public Violonist CurrentViolonist { get; set; } // Reference to the Player, that plays violin

    // Double-clicks
    private Player m_playerone;
    private Player m_playertwo;
    private bool m_doubleclickstarted = false;
    /// <summary>
    /// Starts at the full window so the first click gets the whole two seconds.
    /// </summary>
    private float m_doubleclicktimer = m_dclickstandard;
    private bool m_grannytutcomingup = false;

    #endregion

    #region METHODS

    // Use this for initialization
    void Start()
    {
        m_players = new List<Player>();

        m_selectedplayer = null;
    }

    // Update is called once per frame
    void Update()
    {
        // The reset comes before the countdown, so an expired window is cleared on the frame after
        // it reaches zero; a click in between still pairs.
        if (m_doubleclicktimer <= 0f)
        {
            m_doubleclickstarted = false;
            m_doubleclicktimer = m_dclickstandard;
        }

        if (m_doubleclickstarted)
        {
            // Uses unscaled game time, so the window does not follow GlobalSpeed or the level
            // pause.
            m_doubleclicktimer -= Time.deltaTime;
        }
    }    

    // Method that "receives" a List of Passengers (from FlightManager when a new flight arrives), and starts a coroutine, that spawns them
    public void ReceivePassengers(List<Passenger> p)
    {
        // Each new flight may get one sick passenger again. m_pickupspawned is not reset here, so
        // a pickup passenger appears only once per PlayerManager.
        m_sickhasspawned = false;
        StartCoroutine(SpawnPlayers(p));
    }

    // Method, that instantiates Player-objects at the given starting point of the level
    private IEnumerator SpawnPlayers(List<Passenger> lp)
    {
        // Passengers come out one at a time. The gap is (6 + PassengerDelay) / GlobalSpeed
        // seconds; with a delay of 2 and speed 2 that is 4 seconds.
        for (int i = 0; i < lp.Count; i++)
        {
            if (!GlobalManager.GetLevel.IsPaused)
            {
                SpawnPlayer(lp[i]);
                yield return new WaitForSeconds((6f + m_passengerdelay) / GlobalManager.GetLevel.GlobalSpeed);
            }
            else
            {
                // While the level is paused the same passenger is retried after the same wait, so
                // nobody is skipped and the order stays the same.
                i--;
                yield return new WaitForSeconds((6f + m_passengerdelay) / GlobalManager.GetLevel.GlobalSpeed);
            }
        }

        yield return null;
    }

    // This method is used to instantiate one player
    private void SpawnPlayer(Passenger p)
    {
        // Every passenger starts at LevelStart. It joins m_players only when Player registers
        // itself, not here.
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Player"), GlobalManager.GetLevel.LevelStart, Quaternion.identity);

        Player pscript = go.GetComponent<Player>();
        pscript.MyFlight = p.MyFlight;
        pscript.Type = p.Type;
        pscript.Wanted = p.Luggage;

        // More than one piece of luggage means the passenger must fetch a cart before boarding.
        if (p.Luggage.Count > 1)
        {
            pscript.NeedsCart = true;
        }

        // Random.Range with ints excludes the upper bound, so the roll is 1..99. A level duty
        // value of 15 gives 15 in 99, and 99 or more makes every passenger a duty case.
        pscript.Duty = (UnityEngine.Random.Range(1, 100) <= GlobalManager.GetSavemanager.GetLevel().duty);

        if (pscript.Duty)
        {
            StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_PASSENGER_DUTY, 5f));
        }

        // Divas and high-society passengers never carry garbage. Others do with 15 in 99 odds, and
        // only if the level allows it.
        pscript.HasGarbage = (pscript.Type != Player.PlayerType.DIVA && pscript.Type != Player.PlayerType.HIGH_SOCIETY) && GlobalManager.GetSavemanager.GetLevel().garbagepossible && (UnityEngine.Random.Range(1, 100) <= 15);

        if (pscript.HasGarbage)
        {
            StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_GARBAGE, 5f));
        }

        // Pilots, divas and high-society passengers never need the toilet.
        pscript.MustPee = (pscript.Type != Player.PlayerType.PILOT && pscript.Type != Player.PlayerType.DIVA && pscript.Type != Player.PlayerType.HIGH_SOCIETY) && GlobalManager.GetSavemanager.GetLevel().toiletpossible && (UnityEngine.Random.Range(1, 100) <= 15);

        if (pscript.MustPee)
        {
            StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_TOILET, 5f));
        }

        // Rolled after MustPee and excluded by it, so a passenger never needs both toilet and
        // water.
        pscript.MustDrink = (pscript.Type != Player.PlayerType.DIVA && pscript.Type != Player.PlayerType.HIGH_SOCIETY) && GlobalManager.GetSavemanager.GetLevel().drinkpossible && (UnityEngine.Random.Range(1, 100) <= 15) && !pscript.MustPee;

        if (pscript.MustDrink)
        {
            StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_DRINK, 5f));
        }

        // At most one sick passenger per flight, and only on flights that allow it.
        if (!m_sickhasspawned && p.MyFlight.IsSickPossible)
        {
            // Only passengers with exactly one piece of luggage can be sick, so cart passengers
            // never are.
            bool issick = (p.Luggage.Count == 1) && p.MyFlight.IsSickPossible && (UnityEngine.Random.Range(1, 100) <= 15);

            if (issick)
            {
                pscript.Sick = true;
                // Holds the most recent sick passenger, GetSickPerson's answer when none waits at
                // the info desk.
                m_sickperson = go.GetComponent<Player>();
                m_sickhasspawned = true;
                StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_SICK, 5f));
            }
        }

        if (!m_pickupspawned && p.MyFlight.IsPickupPossible)
        {
            // The first passenger to win the 15 in 99 roll becomes the pickup person and a driver
            // is spawned for them. After that no other passenger is rolled.
            bool ispickup = p.MyFlight.IsPickupPossible && (UnityEngine.Random.Range(1, 100) <= 15);

            if (ispickup)
            {
                pscript.Pickup = true;
                m_pickupperson = pscript;
                SpawnDriver();
                m_pickupspawned = true;

                StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_PICKUP, 5f));
            }
        }
    }

    /// <summary>
    /// Returns null when no passengers are registered, so callers must handle an empty level.
    /// </summary>
    public Player GetRandomPlayer()
    {
        if (m_players.Count > 0)
        {
            return m_players[UnityEngine.Random.Range(0, m_players.Count)];
        }

        return null;
    }

    /// <summary>
    /// Runs only when two different players were clicked within the window. The clicked pair ends
    /// the checks in this order: stewardess with non-stewardess, two business people, anyone with a
    /// granny, then a carnival couple. Order matters: a stewardess clicked first and a granny
    /// second gets a massage, not a granny talk. Players with a cart or at the piano never
    /// interact.
    /// </summary>
    private void CalculateDoubleClick()
    {
        if (!m_playerone.HasCart && !m_playertwo.HasCart && m_playerone != m_extrauser && m_playertwo != m_extrauser)
        {
            if (m_playerone.Type == Player.PlayerType.STEWARDESS && m_playertwo.Type != Player.PlayerType.STEWARDESS)
            {
                // The true flag goes to the first-clicked player, the false flag to the partner.
                m_playerone.StartInteraction(Interactions.STEWARDESS_MASSAGE, m_playertwo, true);
                m_playertwo.StartInteraction(Interactions.STEWARDESS_MASSAGE, m_playerone, false);
            }
            else if (m_playerone.Type == Player.PlayerType.BUSINESS && m_playertwo.Type == Player.PlayerType.BUSINESS)
            {
                m_playerone.StartInteraction(Interactions.BUSINESS, m_playertwo, true);
                m_playertwo.StartInteraction(Interactions.BUSINESS, m_playerone, false);
            }
            else if (m_playertwo.Type == Player.PlayerType.GRANNY)
            {
                m_playerone.StartInteraction(Interactions.EVERYBODY_GRANNY, m_playertwo, true);
                m_playertwo.StartInteraction(Interactions.EVERYBODY_GRANNY, m_playerone, false);
            }
            else if ((m_playerone.Type == Player.PlayerType.CARNIVAL_FEMALE && m_playertwo.Type == Player.PlayerType.CARNIVAL_MALE) || (m_playerone.Type == Player.PlayerType.CARNIVAL_MALE && m_playertwo.Type == Player.PlayerType.CARNIVAL_FEMALE))
            {
                // A carnival couple kisses only if neither partner has kissed before.
                if (!m_playerone.HasKissed && !m_playertwo.HasKissed)
                {
                    m_playerone.StartInteraction(Interactions.KISS, m_playertwo, true);
                    m_playertwo.StartInteraction(Interactions.KISS, m_playerone, false);
                }
            }
        }
    }

    // This method selects a player and calls the respective method of him to display, that he's selected
    public void SelectPlayer(Player player)
    {
        // The first click opens the pairing window. A second click inside it is the partner, and
        // clicking the same player twice does nothing.
        if (!m_doubleclickstarted)
        {
            m_doubleclickstarted = true;
            m_playerone = player;           
        }
        else
        {
            m_playertwo = player;

            if(m_playertwo != m_playerone)
            {
                CalculateDoubleClick();
            }
        }

        // Players on the walking belt take part in pairing clicks but cannot be selected.
        if(!player.IsWalkingOnBelt)
        {
            m_isplayerselected = true;

            if (!player.IsDancing)
            {
                player.Select();
                m_selectedplayer = player;
            }
            else
            {
                // Clicking any dancer in a polonaise selects the last dancer in the line.
                m_selectedplayer = player.CurrentPolonaise.GetLastDancer();
                player.CurrentPolonaise.GetLastDancer().Select();
            }
        }
    }

    // This method calls the respective method of a player to display, that he's not selected anymore
    public void UnselectPlayer(Player player)
    {
        player.Unselect();

        // Unselecting a player who is not the current selection only changes that player's own
        // display and leaves the menu icons alone.
        if (player == m_selectedplayer)
        {
            m_isplayerselected = false;
            GlobalManager.GetLevel.LevelMenu.ClearIcons();
        }
    }

    // Getter for the selected player
    public Player GetSelectedPlayer()
    {
        // Returns null whenever nobody is selected, even if m_selectedplayer still points to the
        // last selection.
        return m_isplayerselected ? m_selectedplayer : null;
    }

    public void OnPlayerDoubleClicked(Player player)
    {
        if(player.IsPreOccupying)
        {
            player.ProceedToWaitingArea();
        }
    }

    // This method gets called when a player is clicked and decides what to do
    public void PlayerClicked(Player player)
    {
        // Tags mark selection state. A "Player" click switches the selection to this player, and a
        // "SelectedPlayer" click toggles it off. Leaving players can't be selected.
        if (player.gameObject.tag == "Player" && !player.IsLeaving)
        {          
            if(m_isplayerselected)
            { 
                UnselectPlayer(m_selectedplayer);
            }

            SelectPlayer(player);
        }
        else if(player.gameObject.tag == "SelectedPlayer")
        {
            UnselectPlayer(player);
        }
    }

    // This method gets called, when a target was clicked
    public void TargetClicked(Target t)
    {
        // A target that is already reserved, or a player busy at the info station, ignores the
        // click.
        if (m_isplayerselected && !t.PreOccupied && !m_selectedplayer.IsUsingInfo)
        {
            // Moving the piano player elsewhere frees the piano before the move.
            if (IsExtraPlayerEqualToSelected())
            {
                LeavePiano();
            }

            if (m_selectedplayer.IsInteracting)
            {
                m_selectedplayer.StopInteraction(true);
            }

            // Sets the walk target, then reserves the target so no other player can claim it.
            m_selectedplayer.SetTarget(true, t.Center);
            m_selectedplayer.PreOccupy(t);
        }
    }

    // This method adds a player to the active players
    // (called in Player::OnTriggerEnter())
    public void RegisterPlayer(Player player)
    {
        m_players.Add(player);
    }

    // This method removes a player from the active player 
    // (called in Player::OnTriggerExit())
    public void UnregisterPlayer(Player player)
    {
        // Unselects first so the menu does not keep icons for a removed player.
        if (player == GetSelectedPlayer())
        {
            UnselectPlayer(player);
        }

        player.MyFlight.Passengers--;

        m_players.Remove(player);

        // The flight ends only once no remaining registered player belongs to it, whatever the
        // Passengers count says.
        bool flightfinished = true;

        foreach (Player p in m_players)
        {
            if (p.MyFlight == player.MyFlight)
            {
                flightfinished = false;
                break;
            }
        }

        if(flightfinished)
        {
            StartCoroutine(GlobalManager.GetLevel.Flights.EndFlight(player.MyFlight));
        }
    }

    // This method triggers a player to walk to a certain position (mouseposition) by calling his SetTarget() method
    public void SetPlayerTarget(Vector3 position)
    {
        if (m_isplayerselected)
        {
            m_selectedplayer.SetTarget(position);
        }
    }

    // Method that Pauses all players
    public void PauseAllPlayers()
    {
        foreach (Player p in m_players)
        {
            p.Pause();
        }
    }

    // Method that Unpauses all players
    public void UnpauseAllPlayers()
    {
        foreach (Player p in m_players)
        {
            p.Unpause();
        }
    }

    // This method gets called when the piano is clicked
    public void PianoHit()
    {
        // While someone is at the piano, a piano click selects that player instead of sending
        // another one there.
        if (!m_levelextraused && m_isplayerselected)
        {
            if (m_selectedplayer.IsInteracting)
            {
                m_selectedplayer.StopInteraction(true);
            }

            m_selectedplayer.GotoPiano();
        }
        else if (m_levelextraused)
        {
            if (m_isplayerselected)
            {
                UnselectPlayer(m_selectedplayer);
            }

            // Goes through SelectPlayer, so this click also counts toward a pairing click.
            SelectPlayer(m_extrauser);
        }
    }

    // This method gets called when a LevelExtra LaufBand is clicked
    public void BeltHit(LevelExtra extra)
    {
        // Only divas respond to the walking belt.
        if (m_isplayerselected && m_selectedplayer.Type == Player.PlayerType.DIVA)
        {
            m_selectedplayer.SetTarget(true, extra.gameObject.transform.position);
            extra.gameObject.GetComponent<WalkableBelt>().m_stars.SetActive(true);

            if (m_selectedplayer.IsInteracting)
            {
                m_selectedplayer.StopInteraction(true);
            }
        }
    }

    // Method that gets called when violin is hit
    public void ViolinHit(LevelExtra extra)
    {
        // Each player gives credit to the violinist at most once.
        if (m_isplayerselected && !m_selectedplayer.HasGivenCredit)
        {
            m_selectedplayer.SetTarget(true, extra.gameObject.transform.position);
            m_selectedplayer.WantsToGiveCredit = true;

            if (m_selectedplayer.IsInteracting)
            {
                m_selectedplayer.StopInteraction(true);
            }
        }
    }

    // This method is called when a toilet is clicked
    public void ToiletHit(LevelExtra extra)
    {
        // An occupied toilet ignores the click.
        if(m_isplayerselected && m_selectedplayer.MustPee && !extra.gameObject.GetComponent<Toilet>().Occupied)
        {
            m_selectedplayer.SetTarget(true, extra.gameObject.transform.position);

            if(m_selectedplayer.IsInteracting)
            {
                m_selectedplayer.StopInteraction(true);
            }
        }
    }

    // This method is called when an infostation is clicked
    public void InfoHit(LevelExtra extra)
    {
        // A free info station does one of two things. It reserves itself for a selected sick
        // player, or, if someone is already using it, a click selects that user.
        if(!extra.GetComponent<Infostation>().Occupied)
        {
            if (m_isplayerselected && m_selectedplayer.Sick)
            {
                // Reserved before the player walks over, so a second sick player can't be sent to
                // it too.
                extra.GetComponent<Infostation>().Occupied = true;
                m_selectedplayer.SetTarget(true, extra.gameObject.GetComponent<Infostation>().m_position.transform.position);

                if (m_selectedplayer.IsInteracting)
                {
                    m_selectedplayer.StopInteraction(true);
                }
            }
            else if (extra.GetComponent<Infostation>().IsUsed)
            {
                SelectPlayer(extra.GetComponent<Infostation>().CurrentUser);
            }
        }                
    }

    // This method is called when a bin is clicked
    public void BinHit(Vector3 position)
    {
        if(m_isplayerselected && m_selectedplayer.HasGarbage)
        {
            m_selectedplayer.SetTarget(true, position);

            if(m_selectedplayer.IsInteracting)
            {
                m_selectedplayer.StopInteraction(true);
            }
        }
    }

    // This method is called when a cartstation is clicked
    public void CartStationHit(Vector3 position)
    {
        if(m_isplayerselected && m_selectedplayer.NeedsCart)
        {
            m_selectedplayer.SetTarget(true, position);

            if (m_selectedplayer.IsInteracting)
            {
                m_selectedplayer.StopInteraction(true);
            }
        }
    }

    public void DriverHit(LevelExtra extra)
    {
        if(m_isplayerselected && m_selectedplayer.Pickup)
        {
            m_selectedplayer.SetTarget(true, extra.gameObject.GetComponent<Driver>().FrontPosition());

            if (m_selectedplayer.IsInteracting)
            {
                m_selectedplayer.StopInteraction(true);
            }
        }
    }

    public void WaterHit(LevelExtra extra)
    {
        if(m_isplayerselected && m_selectedplayer.MustDrink)
        {
            m_selectedplayer.SetTarget(true, extra.gameObject.transform.position);

            if(m_selectedplayer.IsInteracting)
            {
                m_selectedplayer.StopInteraction(true);
            }
        }
    }

    public void AquariumHit(LevelExtra extra)
    {
        if(m_isplayerselected && !m_selectedplayer.HasVisitedAquarium)
        {
            m_selectedplayer.SetTarget(true, extra.gameObject.GetComponent<Aquarium>().m_target.position);
            m_selectedplayer.WantsToVisitAquarium = true;

            if(m_selectedplayer.IsInteracting)
            {
                m_selectedplayer.StopInteraction(true);
            }
        }
    }

    /// <summary>
    /// False when nobody is at an extra, even if nobody is selected either.
    /// </summary>
    public bool IsExtraPlayerEqualToSelected()
    {
        if (m_extrauser != null && m_extrauser == GetSelectedPlayer())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The prinzenwagen prefab appears five seconds after the bag is hit, but listeners are told
    /// about the start at once.
    /// </summary>
    public void SpecialBagHit()
    {
        StartCoroutine(LoadWagon());

        if (OnJokerEventStarted != null)
        {
            OnJokerEventStarted();
        }
    }

    public void StopJokerEvent()
    {
        GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.COLOGNE);

        if (OnJokerEventStopped != null)
        {
            OnJokerEventStopped();
        }
    }

    private IEnumerator LoadWagon()
    {
        yield return new WaitForSeconds(5f);

        Instantiate(Resources.Load("Prefabs/Elements/prinzenwagen"));
    }

    public void LeavePiano()
    {
        m_levelextraused = false;
        // Expects someone at the piano. Calling this with m_extrauser null throws.
        m_extrauser.LeavePiano();
    }

    public void GoToDuty(Exit x)
    {
        // Only players carrying a bag and not waiting for pickup can be sent to an exit. The
        // exit's duty flag is copied onto the player.
        if (m_isplayerselected && m_selectedplayer.IsCarryingBag && !m_selectedplayer.Pickup)
        {
            m_selectedplayer.WantsDuty = x.m_duty;
            m_selectedplayer.SetTarget(x.exitmarker.transform.position);
            x.ShowIndicator();
        }
    }

    public Player GetPickupPerson()
    {
        return m_pickupperson;
    }
    #region ENGINEER SPAWN

    // Method that spawns an engineer at the level exit and assigns him the jammed belt
    public void SpawnEngineer()
    {
        // Only one engineer at a time. The flag is cleared again by RemoveEngineer.
        if (!m_engineerspawned)
        {
            GameObject p = (GameObject)Instantiate(Resources.Load("Prefabs/engineer"));

            Vector3 temp = GlobalManager.GetLevel.LevelExit;

            // Fixed spawn height above the exit point.
            temp.y = 2f;

            p.transform.position = temp;

            Engineer pscript = p.GetComponent<Engineer>();
            pscript.LoadModel();
            // The engineer is bound to the belt that is jammed at spawn time.
            pscript.SetBelt(GlobalManager.GetLevel.Luggage.JammedBelt);

            m_engineerspawned = true;
        }
    }

    #endregion

    #region COP SPAWN

    public void SpawnCop()
    {
        // Only one cop at a time until RemoveCop clears the flag.
        if (!m_copspawned)
        {
            m_copspawned = true;
            Instantiate(Resources.Load("Prefabs/cop"));
        }
    }

    public void RemoveCop()
    {
        GlobalManager.GetLevel.LevelMenu.CopEnded();
        m_copspawned = false;
    }

    #endregion

    #region METHODS FOR THE ENGINEER EVENT

    // Method that removes the engineer from the scene
    public void RemoveEngineer()
    {
        GlobalManager.GetLevel.LevelMenu.RepairEnded();
        m_engineerspawned = false;
    }

    #endregion

    #region BUGGLAR EXTRA PERSON SPAWN

    /// <summary>
    /// No guard here, so every call adds another instance.
    /// </summary>
    public void SpawnBugglar()
    {
        Instantiate(Resources.Load("Prefabs/bugglar"));
    }

    #endregion

    #region DOCTOR EXTRA PERSON SPAWN

    public void SpawnDoctor()
    {
        Instantiate(Resources.Load("Prefabs/doctor"));
    }

    #endregion

    public Player GetSickPerson()
    {
        // The doctor treats the sick passenger waiting at the info desk.
        foreach (Player p in m_players)
        {
            if (p.Sick && p.IsUsingInfo)
            {
                return p;
            }
        }
        return m_sickperson;
    }

    public void SpawnDriver()
    {
        Instantiate(Resources.Load("Prefabs/driver"));
    }

    #endregion

    #region PROPERTIES

    public float PassengerDelay
    {
        set { m_passengerdelay = value; }
    }

    public Player UsingExtra
    {
        // Setting null does not clear m_levelextraused; LeavePiano does that.
        set
        {
            m_extrauser = value;

            if (value != null)
            {
                m_levelextraused = true;
            }
        }
    }

    #endregion
}

// Class that manages all the targets
public class TargetManager : MonoBehaviour
{
    private List<Target> m_targets;   

    // Use this for initialization
    void Start()
    {
        m_targets = new List<Target>();
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    #region METHODS

    // Method that registers every target in the level
    public void RegisterTarget(Target target)
    {
        m_targets.Add(target);
        target.IsRegistered = true;
    }

    #endregion
}
