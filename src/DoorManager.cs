/*
 * Keeps a list of registered doors and opens or closes them in groups: doors whose Exit flag is
 * set, doors without it, or all of them. The list is created in Start, so RegisterDoor and the
 * group calls need Start to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoorManager : MonoBehaviour {
	
	private List<Door> m_doors;
	private bool m_initialized;
	
	private void Start()
	{
		m_doors = new List<Door>();		
		m_initialized = true;
	}
	
	private void Update()
	{
		
	}
	
	public void RegisterDoor(Door door)
	{
		// Registering the same door twice adds it twice, since nothing checks for duplicates.
		m_doors.Add(door);
		door.IsRegistered = true;
	}
	
	public void OpenExit()
	{
		foreach(Door d in m_doors)
		{
			if (d.Exit)
			{
				d.Open();
			}
		}
	}
	
	public void OpenEntrance()
	{
		foreach(Door d in m_doors)
		{
			if (!d.Exit)
			{
				d.Open();
			}
		}
	}
	
	public void CloseExit()
	{
		foreach(Door d in m_doors)
		{
			if (d.Exit)
			{
				d.Close();
			}
		}
	}
	
	public void CloseEntrance()
	{
		foreach(Door d in m_doors)
		{
			if (!d.Exit)
			{
				d.Close();
			}
		}
	}
	
	public void OpenBoth()
	{
		foreach(Door d in m_doors)
		{
			d.Open();
		}
	}
	
	public void CloseBoth()
	{
		foreach(Door d in m_doors)
		{
			d.Close();
		}
	}
	
	public bool IsInitialized
	{
		get
		{
			return m_initialized;
		}
	}
}
