/*
 * Counts player actions over the whole game and posts an achievement ID once a count reaches its
 * threshold. Start loads every counter from PlayerPrefs, and the Add methods increment one counter
 * and compare it with that counter's thresholds. Save grants one more achievement and writes all
 * the counters back. GrantAchievement turns a position in m_ids into an ID string and posts it
 * only on Android. DutyLevelStarted, Smuggled and the piano-type list hold per-level state that
 * callers set and reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsManager : MonoBehaviour {
    #region PROPERTIES

    /// <summary>
    /// Set by callers and read only by Checkfornosmuggle. Nothing in this class resets either flag,
    /// so whoever sets them must also clear them between levels.
    /// </summary>
    public bool DutyLevelStarted { get; set; }
    public bool Smuggled { get; set; }

    #endregion

    #region FIELDS

    /// <summary>
    /// Each counter is a lifetime total. It is read from PlayerPrefs in Start, changed only in
    /// memory, and written back only when Save runs. Increments made after the last Save are lost
    /// if the game ends without saving.
    /// </summary>
    int m_grannycounter;
    int m_holidaycounter;
    int m_commutercounter;
    int m_businesscounter;
    int m_pilotcounter;
    int m_stewardesscounter;
    int m_luggagecounter;
    int m_pianocounter;
    int m_violincounter;
    int m_grannytalkcounter;
    int m_massagecounter;
    int m_makebusinesscounter;
    int m_autogrammcounter;
    int m_trolleycounter;
    int m_thiefcounter;
    int m_doccounter;
    int m_callinfocounter;
    int m_smugglingcounter;
    int m_trashcancounter;
    int m_toiletcounter;
    int m_drinkwatercounter;
    int m_divabeltcounter;

    /// <summary>
    /// Holds the distinct passenger types sent to the piano since the last ResetPianoType. It is
    /// created in Start, so AddPianotype or ResetPianoType called before Start runs throws on null.
    /// </summary>
    List<Player.PlayerType> m_pianoplayers;

    /// <summary>
    /// Indexed by position through GrantAchievement, so the order of entries must match the indices
    /// used below: 0-4 the airports, 5-37 the counters, 38-43 the other grants. Inserting or
    /// reordering shifts every later grant.
    /// </summary>
    List<string> m_ids = new List<string>
        {  "10004320", // Übernachtung im Flughafen
            "10004339", // Pampers
            "10004340", // Cat
            "10004341", // Rocker
            "10004342", // The boss
            "10004349", // 10 Granny
            "10004350", // 100 Granny
            "10004351", // 500 Granny
            "10004352", // 10 Holiday
            "10004353", // 100 Holiday
            "10004356", // 500 Holiday
            "10004354", // 10 Commuter
            "10004355", // 100 Commuter
            "10004357", // 500 Commuter
            "10004358", // 10 Business
            "10004359", // 100 Buusiness
            "10004360", // 500 Business
            "10004361", // 5 Pilot
            "10004362", // 50 Pilot
            "10004363", // 100 Pilot
            "10004364", // 5 Stewardess
            "10004365", // 50 Stewardess
            "10004366", // 100 Stewardess
            "10004367", // 10 Luggage
            "10004368", // 100 Luggage
            "10004369", // 250 Luggage
            "10004370", // 25 Piano
            "10004371", // 25 Violine
            "10004372", // 25 Old Lady Talk
            "10004373", // 25 Massage
            "10004374", // 25 Business
            "10004384", // 50 Autogramm
            "10004375", // 50 Trolley
            "10004376", // 50 thief
            "10004377", // 50 Doctor
            "10004378", // 50 Auskunft
            "10004379", // 50 Schmuggel
            "10004380", // 50 Trash
            "10004343", // Turbo Car
            "10004344", // Holiday Ticket
            "10004345", // Pfefferkorn
            "10004346", // Prinz
            "10004348", // Konfetti
            "10004347", // JuJu Face
            "10004381", // Amok im Belt
            "10004382", // sing a song
            "10004383", // Fahrkarte
        };

    #endregion
    #region MONOBEHAVIOUR METHODS

    /// <summary>
    /// Must run before any Add method. Otherwise the counters start at 0 instead of the stored
    /// totals, and a later Save would overwrite the stored values.
    /// </summary>
    void Start()
    {
        m_pianoplayers = new List<Player.PlayerType>();

        // Each key must match its key in Save exactly, or the count is lost between sessions. The
        // default 0 covers the first run, when no key exists yet.
        m_grannycounter = PlayerPrefs.GetInt("m_grannycounter", 0);           
        m_holidaycounter = PlayerPrefs.GetInt("m_holidaycounter", 0);         
        m_commutercounter = PlayerPrefs.GetInt("m_commutercounter", 0);       
        m_businesscounter = PlayerPrefs.GetInt("m_businesscounter", 0);         
        m_pilotcounter = PlayerPrefs.GetInt("m_pilotcounter", 0);  
        m_stewardesscounter = PlayerPrefs.GetInt("m_stewardesscounter", 0);       
        m_luggagecounter = PlayerPrefs.GetInt("m_luggagecounter", 0);         
        m_pianocounter = PlayerPrefs.GetInt("m_pianocounter", 0);         
        m_violincounter = PlayerPrefs.GetInt("m_violincounter", 0);          
        m_grannytalkcounter = PlayerPrefs.GetInt("m_grannytalkcounter", 0);        
        m_massagecounter = PlayerPrefs.GetInt("m_massagecounter", 0);       
        m_makebusinesscounter = PlayerPrefs.GetInt("m_makebusinesscounter", 0);    
        m_autogrammcounter = PlayerPrefs.GetInt("m_autogrammcounter", 0);       
	    m_trolleycounter = PlayerPrefs.GetInt("m_trolleycounter", 0);       
	    m_thiefcounter = PlayerPrefs.GetInt("m_thiefcounter", 0);       
	    m_doccounter = PlayerPrefs.GetInt("m_doccounter", 0);       
	    m_callinfocounter = PlayerPrefs.GetInt("m_callinfocounter", 0);       
	    m_smugglingcounter = PlayerPrefs.GetInt("m_smugglingcounter", 0);       
	    m_trashcancounter = PlayerPrefs.GetInt("m_trashcancounter", 0);       
	    m_toiletcounter = PlayerPrefs.GetInt("m_toiletcounter", 0);       
	    m_drinkwatercounter = PlayerPrefs.GetInt("m_drinkwatercounter", 0);       
	    m_divabeltcounter = PlayerPrefs.GetInt("m_divabeltcounter", 0);
    }

    #endregion

    #region METHODS

    /// <summary>
    /// The position in m_ids; a value outside 0..m_ids.Count-1 throws on Android only.
    /// </summary>
    public void GrantAchievement(int index)
    {
        // On any other platform nothing is posted, but the callers have still incremented their
        // counters. Because the thresholds are tested with exact equality, a threshold passed off
        // Android is not posted again later.
        if (Application.platform == RuntimePlatform.Android)
        {
            GlobalManager.GetGree.PostAchievement(m_ids[index]);
        }
    }

    /// <summary>
    /// Increments the counter for the passenger's type and tests it for exact equality with each
    /// tier. A tier therefore fires only on the increment that reaches it. For example, a granny
    /// count loaded as 99 becomes 100 and grants index 6, and the next call makes 101 and grants
    /// nothing. Types with no case here are ignored.
    /// </summary>
    public void AddPassenger(Player.PlayerType p)
    {
        switch(p)
        { 
            case Player.PlayerType.GRANNY:
                m_grannycounter++;
                if (m_grannycounter == 10)
                {
                    GrantAchievement(5);
                }
                else if (m_grannycounter == 100)
                {
                    GrantAchievement(6);
                }
                else if (m_grannycounter == 500)
                {
                    GrantAchievement(7);
                }
                break;
            case Player.PlayerType.HOLIDAY:
                m_holidaycounter++;
                if (m_holidaycounter == 10)
                {
                    GrantAchievement(8);
                }
                else if (m_holidaycounter == 100)
                {
                    GrantAchievement(9);
                }
                else if (m_holidaycounter == 500)
                {
                    GrantAchievement(10);
                }
                break;
            case Player.PlayerType.COMMUTER:
                m_commutercounter++;
                if (m_commutercounter == 10)
                {
                    GrantAchievement(11);
                }
                else if (m_commutercounter == 100)
                {
                    GrantAchievement(12);
                }
                else if (m_commutercounter == 500)
                {
                    GrantAchievement(13);
                }
                break;
            case Player.PlayerType.BUSINESS:
                m_businesscounter++;
                if (m_businesscounter == 10)
                {
                    GrantAchievement(14);
                }
                else if (m_businesscounter == 100)
                {
                    GrantAchievement(15);
                }
                else if (m_businesscounter == 500)
                {
                    GrantAchievement(16);
                }
                break;
            // Pilots and stewardesses use tiers of 5, 50 and 100 instead of 10, 100 and 500.
            case Player.PlayerType.PILOT:
                m_pilotcounter++;
                if (m_pilotcounter == 5)
                {
                    GrantAchievement(17);
                }
                else if (m_pilotcounter == 50)
                {
                    GrantAchievement(18);
                }
                else if (m_pilotcounter == 100)
                {
                    GrantAchievement(19);
                }
                break;
            case Player.PlayerType.STEWARDESS:
                m_stewardesscounter++;
                if (m_stewardesscounter == 5)
                {
                    GrantAchievement(20);
                }
                else if (m_stewardesscounter == 50)
                {
                    GrantAchievement(21);
                }
                else if (m_stewardesscounter == 100)
                {
                    GrantAchievement(22);
                }
                break;
        }
    }

    /// <summary>
    /// Luggage tiers are 10, 100 and 250. For example, the 250th call grants index 25.
    /// </summary>
    public void AddLuggage()
    {
        m_luggagecounter++;
        if (m_luggagecounter == 10)
        {
            GrantAchievement(23);
        }
        else if (m_luggagecounter == 100)
        {
            GrantAchievement(24);
        }
        else if (m_luggagecounter == 250)
        {
            GrantAchievement(25);
        }
    }

    /// <summary>
    /// Like the following single-threshold methods, this grants only at the exact count and never
    /// again as the total keeps growing.
    /// </summary>
    public void AddPianoplayer()
    {
        m_pianocounter++;
        if (m_pianocounter == 25)
        {
            GrantAchievement(26);
        }
    }

    public void AddViolin()
    {
        m_violincounter++;
        if (m_violincounter == 25)
        {
            GrantAchievement(27);
        }
    }

    public void AddGrannytalk()
    {
        m_grannytalkcounter++;
        if (m_grannytalkcounter == 25)
        {
            GrantAchievement(28);
        }
    }

    public void AddMassage()
    {
        m_massagecounter++;
        if (m_massagecounter == 25)
        {
            GrantAchievement(29);
        }
    }

    public void AddBusiness()
    {
        m_makebusinesscounter++;
        if (m_makebusinesscounter == 25)
        {
            GrantAchievement(30);
        }
    }

    /// <summary>
    /// The threshold here is 50, as in the trolley through drinking counters below. The piano,
    /// violin, granny-talk, massage, business and diva-belt counters use 25.
    /// </summary>
    public void AddAutogram()
    {
        m_autogrammcounter++;
        if (m_autogrammcounter == 50)
        {
            GrantAchievement(31);
        }
    }

    public void AddTrolley()
    {
        m_trolleycounter++;
        if (m_trolleycounter == 50)
        {
            GrantAchievement(32);
        }
    }

    public void AddThief()
    {
        m_thiefcounter++;
        if (m_thiefcounter == 50)
        {
            GrantAchievement(33);
        }
    }

    public void AddDoctor()
    {
        m_doccounter++;
        if (m_doccounter == 50)
        {
            GrantAchievement(34);
        }
    }

    public void AddInfo()
    {
        m_callinfocounter++;
        if (m_callinfocounter == 50)
        {
            GrantAchievement(35);
        }
    }

    public void AddSmuggler()
    {
        m_smugglingcounter++;
        if (m_smugglingcounter == 50)
        {
            GrantAchievement(36);
        }
    }

    public void AddTrashcan()
    {
        m_trashcancounter++;
        if (m_trashcancounter == 50)
        {
            GrantAchievement(37);
        }
    }

    /// <summary>
    /// Toilet, drinking and diva-belt grants use indices 38, 39 and 40, so their m_ids entries must
    /// stay at those positions.
    /// </summary>
    public void AddToilet()
    {
        m_toiletcounter++;
        if (m_toiletcounter == 50)
        {
            GrantAchievement(38);
        }
    }

    public void AddDrinking()
    {
        m_drinkwatercounter++;
        if (m_drinkwatercounter == 50)
        {
            GrantAchievement(39);
        }
    }

    public void AddDivabelt()
    {
        m_divabeltcounter++;
        if (m_divabeltcounter == 25)
        {
            GrantAchievement(40);
        }
    }

    /// <summary>
    /// Grants index 41 when a duty level was started and no smuggling was flagged. It grants again
    /// on every call while both conditions hold.
    /// </summary>
    public void Checkfornosmuggle()
    {
        if (DutyLevelStarted && !Smuggled)
        {
            GrantAchievement(41);
        }
    }

    /// <summary>
    /// Duplicate types are skipped, so the count grows only with new types. The fifth distinct type
    /// grants index 42. After that the count passes 5 and cannot grant again until ResetPianoType
    /// empties the list. For example, the types granny, pilot, granny, diva, business and holiday
    /// grant on holiday, the fifth distinct type.
    /// </summary>
    public void AddPianotype(Player.PlayerType p)
    {
        if (!m_pianoplayers.Contains(p))
        {
            m_pianoplayers.Add(p);

            if (m_pianoplayers.Count == 5)
            {
                GrantAchievement(42);
            }
        }
    }

    /// <summary>
    /// Clears only the distinct-type list. The lifetime piano counter is left unchanged.
    /// </summary>
    public void ResetPianoType()
    {
        m_pianoplayers.Clear();
    }

    /// <summary>
    /// Checks the violin achievement first, then persists all the counters.
    /// </summary>
    public void Save()
    {
        // The null check comes first so that a level with no current violinist skips the grant
        // instead of throwing. Index 43 is granted whenever a save happens while the violinist is
        // playing.
        if (GlobalManager.GetLevel.Players.CurrentViolonist != null && GlobalManager.GetLevel.Players.CurrentViolonist.IsPlaying)
        {
            GrantAchievement(43);
        }

        // Each key mirrors its key in Start. Any counter added to the class must be added both
        // here and there to survive restarts.
        PlayerPrefs.SetInt("m_grannycounter", m_grannycounter);
        PlayerPrefs.SetInt("m_holidaycounter", m_holidaycounter);
	    PlayerPrefs.SetInt("m_commutercounter", m_commutercounter);
	    PlayerPrefs.SetInt("m_businesscounter", m_businesscounter);
	    PlayerPrefs.SetInt("m_pilotcounter", m_pilotcounter);
	    PlayerPrefs.SetInt("m_stewardesscounter", m_stewardesscounter);
	    PlayerPrefs.SetInt("m_luggagecounter", m_luggagecounter);
	    PlayerPrefs.SetInt("m_pianocounter", m_pianocounter);
	    PlayerPrefs.SetInt("m_violincounter", m_violincounter);
	    PlayerPrefs.SetInt("m_grannytalkcounter", m_grannytalkcounter);
	    PlayerPrefs.SetInt("m_massagecounter", m_massagecounter);
	    PlayerPrefs.SetInt("m_makebusinesscounter", m_makebusinesscounter);
	    PlayerPrefs.SetInt("m_autogrammcounter", m_autogrammcounter);
	    PlayerPrefs.SetInt("m_trolleycounter", m_trolleycounter);
	    PlayerPrefs.SetInt("m_thiefcounter", m_thiefcounter);
	    PlayerPrefs.SetInt("m_doccounter", m_doccounter);
	    PlayerPrefs.SetInt("m_callinfocounter", m_callinfocounter);
	    PlayerPrefs.SetInt("m_smugglingcounter", m_smugglingcounter);
	    PlayerPrefs.SetInt("m_trashcancounter", m_trashcancounter);
	    PlayerPrefs.SetInt("m_toiletcounter", m_toiletcounter);
	    PlayerPrefs.SetInt("m_drinkwatercounter", m_drinkwatercounter);
	    PlayerPrefs.SetInt("m_divabeltcounter", m_divabeltcounter);
    }

    #endregion
}
