/*
 * Keeps the clown's line of dancers in join order. New dancers go to the end and Leave removes the
 * last one. Each new dancer follows the dancer ahead, or the clown if it is first. Polonaise music
 * starts with the first dancer and Cologne music returns when the line empties. From three dancers
 * on, each join calls ReachedNumber.
 */
using UnityEngine;
using System.Collections.Generic;

public class Polonaise : MonoBehaviour
{
    public Clown Clown { get; set; }
    private List<Player> m_dancers;
	
	// Use this for initialization
	void Start()
    {
		m_dancers = new List<Player>();	
	}

    public void AddDancer(Player p)
    {
        // If a dancer is selected, selection moves to the newcomer, so control stays at the end of
        // the line.
        if (IsPolonaisePlayerSelected())
        {
            GlobalManager.GetLevel.Players.UnselectPlayer(GlobalManager.GetLevel.Players.GetSelectedPlayer());
            GlobalManager.GetLevel.Players.SelectPlayer(p);
        }
        GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_POLONAISE);
        p.Startdancing(this);
        m_dancers.Add(p);
		
		if(m_dancers.Count == 1)
		{
			GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.POLONAISE);
		}
		
		// This fires on every join once three or more are dancing, not only when the count reaches
		// three.
		if(m_dancers.Count >= 3)
		{
			Clown.ReachedNumber();
		}
    }

    public Player GetLastDancer()
    {
        return m_dancers[m_dancers.Count - 1];
    }

    public Transform GetLastDancerPosition()
    {
        // With three dancers this returns index 1, the one just ahead of the last.
        if (m_dancers.Count > 1)
        {
            return m_dancers[m_dancers.Count - 2].transform;
        }
        else
        {
            return Clown.transform;
        }
    }

    public void Leave()
    {
        m_dancers[m_dancers.Count - 1].Stopdancing();
        m_dancers.RemoveAt(m_dancers.Count - 1);
		
		if(m_dancers.Count == 0)
		{
			GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.COLOGNE);
		}
    }
	
	public void FreeAllPlayers()
	{
		foreach(Player d in m_dancers)
		{
			d.Stopdancing();
			// Every freed dancer is sent to the waiting area before the list is cleared.
			d.ProceedToWaitingArea();
		}
		
		m_dancers.Clear();
		
		GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.COLOGNE);
	}
    
    public bool IsPolonaisePlayerSelected()
    {
        foreach (Player dancer in m_dancers)
        {
            if (GlobalManager.GetLevel.Players.GetSelectedPlayer() == dancer)
                return true;
        }
        return false;
    }
}
