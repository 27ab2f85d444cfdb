/*
 * Runs timed random events, a jammed belt or a bugglar, one after another during a level. Callers
 * fill the weights with Initialize and SetTypePossible. SetStartingList then expands them into a
 * queue, which arms Update. Update counts down a grace period, then StartEvents launches
 * CheckEvents, which spawns the next queued event at a random moment. SetEventFinished starts a
 * new grace period while queued events remain, and Pause freezes the countdown inside CheckEvents.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventManager : MonoBehaviour {
	
	public enum EvType
	{
		JAM = 0,
		BUGGLAR = 1
	}
	private int m_evmaxtime;
	private float m_evpossibility = 100;
	private bool m_evisrunning = false;
	private Dictionary<EvType, int> m_possibleevents = new Dictionary<EvType, int>();
	/// <summary>
	/// Only the first wait uses this value; NewGrace sets later waits from m_graceset.
	/// </summary>
	private float m_graceperiod = 1; // default 1 sec
	private bool m_graceover = false;
	private bool m_evstarted = false;
	private List<EvType> m_startinglist = new List<EvType>();
	private bool m_eventsstarted = false;
	private int m_evcounter = 0;
	private bool m_ispaused = false;
	private float m_graceset = 10;
	private void Update()
	{		
		if (m_eventsstarted)
		{
			if (!m_graceover)
			{
				m_graceperiod -= Time.deltaTime;
				if (m_graceperiod <= 0)
				{
					m_graceover = true;
				}
			}
			else
			{			
				if (!m_evstarted)
				{
					StartEvents();
				}
			}
		}		
	}	
	public void Initialize()
	{
		foreach(EvType type in (EvType[])System.Enum.GetValues (typeof(EvType)))
		{
			m_possibleevents.Add(type, 0);
		}
	}
	public void SetTypePossible(EvType f_type, int f_possible)
	{	
		m_possibleevents[f_type] = f_possible;
	}	
		
	public void SetStartingList()
	{			
		m_startinglist = new List<EvType>();		
		foreach(KeyValuePair<EvType, int> entry in m_possibleevents)
		{
			// Each type is added as many times as its weight, so JAM 2 and BUGGLAR 1 yield three
			// entries.
			for(int i = 0; i < entry.Value; i++)
			{
				m_startinglist.Add(entry.Key);
			}
		}
		m_startinglist.Shuffle();
		// An empty queue leaves Update idle.
		if (m_startinglist.Count != 0)
		{
			m_eventsstarted = true;
		}
	}	
	
	private void NewGrace()
	{
		if (m_evcounter < m_startinglist.Count)
		{
			m_graceover = false;
			m_evstarted = false;
			m_evpossibility = 100.0f;
			m_graceperiod = m_graceset;
		}
	}
	
	private void StartEvents()
	{		
		m_evstarted = true;
		StartCoroutine(CheckEvents());
	}
	
	private IEnumerator CheckEvents()
	{		
		// Seconds per step: with a max time of 50 over 100 steps, each step waits 0.5 s.
		float unit = m_evmaxtime / m_evpossibility;
		for (int i = 0; i < 100; i++)
		{
			if (!m_ispaused)
			{
				// The float Range includes both ends, and the chance of rounding to 1 grows as
				// m_evpossibility falls. On the hundredth step it is 1, so the event always fires
				// by then.
				float possiblerandom = Mathf.Round(Random.Range(1, m_evpossibility));
				if (possiblerandom == 1)
				{				
					SpawnEvent(m_startinglist[m_evcounter]);
					m_evcounter++;
					yield break;
				}
			
				m_evpossibility--;
				yield return new WaitForSeconds(unit);
			}
			else
			{
				// Undoing the increment keeps a paused step from counting toward the 100.
				i--;
				yield return new WaitForSeconds(unit);	
			}
		}		
		
	}
	
	private void SpawnEvent(EvType f_type)
	{
		// Indicate event start
		m_evisrunning = true;		
		if (m_possibleevents[f_type] != 0)
		{			
			switch(f_type)
			{
			case EvType.JAM:
				GlobalManager.GetLevel.Luggage.JamRandomBelt();
				GlobalManager.GetLevel.LevelMenu.SetRepairButtonActive();
				GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_JAM_BELT);
				break;
			case EvType.BUGGLAR:
				GlobalManager.GetLevel.Players.SpawnBugglar();
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_FIRST_BUGGLAR, 4f));
				break;
			}
		}
	}
		
	public void SetEventFinished()
	{
		m_evisrunning = false;
		GlobalManager.GetLevel.LevelMenu.SetButtonsInactive();
		NewGrace();
	}
	public void Pause()
	{
		m_ispaused = true;
	}
	public void UnPause()
	{
		m_ispaused = false;
	}
	public bool IsEventRunning
	{get{return m_evisrunning;}}
	public int EventMaxTime
	{
		set 
		{
			m_evmaxtime = value;
		}
	}
	public float GracePeriod
	{
		set
		{
			m_graceset = value;
		}
	}
}
