/*
 * Plays a door's animation clip forwards to open and backwards to close, both scaled by the
 * level's global speed. Each frame the door tries to register with the level's doors until
 * IsRegistered is set to true.
 */
using UnityEngine;
using System;

public class Door : MonoBehaviour
{
	private string m_animname = string.Empty;
	private bool m_isexit;
	private bool m_registered;
	
	// Use this for initialization
	void Start ()
	{
		SearchForAnimname();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!m_registered)
		{
			Register();
		}
	}
	
	void SearchForAnimname()
	{
		foreach(AnimationState state in animation)
		{
			m_animname = state.name;	
		}
	}
	
	void Register()
	{
		try
		{
			GlobalManager.GetLevel.Doors.RegisterDoor(this);
		}
		catch(Exception e)
		{
			Debug.Log("Exeception: " + e.Message);	
		}
	}

	public void Open()
	{
		animation[m_animname].speed = 1 * GlobalManager.GetLevel.GlobalSpeed;
		animation.Play(m_animname);
	}
	
	public void Close()
	{
		animation[m_animname].speed = -1 * GlobalManager.GetLevel.GlobalSpeed;
		// Closing plays the clip in reverse, so playback has to start from the clip's end rather
		// than from zero.
		animation[m_animname].time = animation[m_animname].length;
		animation.Play(m_animname);
	}
	
	public bool Exit { get { return m_isexit; } set { m_isexit = value; } }
	public bool IsRegistered { set { m_registered = value; } }
}
