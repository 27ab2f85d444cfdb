/*
 * Builds one Flight per level flight entry and lands them over time. LandInitialFlights lands a
 * first batch. Each time EndFlight removes a finished flight, one more flight lands, and the level
 * ends when none are left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlightManager : MonoBehaviour {
	
	private List<Flight> m_flights = new List<Flight>();	
	
	public void CreateFlights()
	{
		foreach(SaveManager.LVLFlight flight in GlobalManager.GetSavemanager.GetAllFlights())
		{
			Flight f = new Flight();
			f.Prepare(flight);
			m_flights.Add(f);
		}
	}	
	
	/// <summary>
	/// flightid is a list index, so it shifts once EndFlight removes earlier flights.
	/// </summary>
	public void LandFlight(int flightid)
	{		
		m_flights[flightid].Land();
	}
	
	public IEnumerator LandInitialFlights(float wait, int number)
	{		
		yield return new WaitForSeconds(wait);		
		// number must not exceed the flight count; flights land 0.2 s apart.
		for(int i = 0; i < number; i++)
		{
			LandFlight(i);
			yield return new WaitForSeconds(0.2f);	
		}
		yield break;
	}
	
	public IEnumerator LandNextFlight(float wait)
	{		
		yield return new WaitForSeconds(wait);
		// Lands the first flight in list order that has not landed yet.
		foreach(Flight f in m_flights)
		{
			if (!f.HasLanded)
			{				
				f.Land();
				break;
			}
		}
		yield break;
	}
	
	public IEnumerator EndFlight(Flight flight)
	{
		m_flights.Remove(flight);				
		StartCoroutine(GlobalManager.GetLevel.LevelMenu.RepositionFlightGrid());
		flight = null;		
		if (m_flights.Count == 0)
		{
			GlobalManager.GetLevel.EndLevel();		
		}
		else
		{						
			StartCoroutine(LandNextFlight(1));		
		}
		
		yield return null;
	}
	
	public List<string> GetActiveFlights()
	{
		List<string> flights = new List<string>();
		
		foreach(Flight f in m_flights)
		{
			if(f.HasLanded)
			{
				flights.Add(f.Name);
			}
		}
		
		return flights;
	}
	
	public List<Flight> GetAllFlights()
	{
		// Returns the live list, so callers see later removals.
		return m_flights;
	}
}
