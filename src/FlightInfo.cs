using UnityEngine;
using System.Collections;

/// <summary>
/// One row of the in-level flight panel; the labels are set on the prefab.
/// </summary>
public class FlightInfo : MonoBehaviour
{
	public UILabel m_code;
	public UILabel m_from;
	public UILabel m_passengers;
	public UILabel m_belt;
	
	private Flight m_flight;
	
	public void SetFlight(Flight f)
	{
		m_flight = f;
		m_code.text = f.Code;
		m_from.text = f.From;
		Update();
	}
	
	/// <summary>
	/// Follows the flight: passengers left and, once assigned, the belt number. The row removes
	/// itself when the flight has landed and no passenger is left.
	/// </summary>
	void Update()
	{
		m_passengers.text = m_flight.Passengers.ToString();
		if(m_flight.AssignedBelt != null)
		{
			m_belt.text = m_flight.AssignedBelt.Name.Split('_')[1];
		}
		if(m_flight.HasLanded && m_flight.Passengers <= 0)
		{
			Destroy(gameObject);
		}
	}
}
