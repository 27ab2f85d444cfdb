using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Runs the belt animation and every bag on it at one shared speed. It also tracks jam, pause and
/// occupancy state.
/// </summary>
public class Belt : MonoBehaviour
{
    private bool m_jammed;
	private bool m_registered;
	private bool m_occupied;
	/// <summary>
	/// Holds the last non-zero speed, so the belt can resume after it is stopped.
	/// </summary>
	private float m_speed;
	private string m_name;
	private bool m_ispaused;
	private bool m_jokerstopped;
	private string m_animname = string.Empty;
	private Transform m_repairpoint;
	private RepairLight m_repairlight;
	private List<Luggage> m_luggage = new List<Luggage>();
	private SpecialBag m_special;
	
	void Start()
    {
		// Keeps the name of the last animation state found. The belt, its bags and the special bag
		// are all driven through that one clip name.
		SearchForAnimname();
		SearchForRepairLight();
		
		// Each subscription here is removed again in OnDisable.
		LevelManager.OnSpeedChange += OnGlobalSpeedChange;
		PlayerManager.OnJokerEventStarted += OnJokerEventStarted;
		PlayerManager.OnJokerEventStopped += OnJokerEventStopped;
    }
	
	void OnDisable()
	{
		LevelManager.OnSpeedChange -= OnGlobalSpeedChange;
		PlayerManager.OnJokerEventStarted -= OnJokerEventStarted;
		PlayerManager.OnJokerEventStopped -= OnJokerEventStopped;
	}
	
	void OnJokerEventStarted()
	{
		m_jokerstopped = true;
		StopBelt();	
	}
	
	void OnJokerEventStopped()
	{
		m_jokerstopped = false;
		StartBelt();
	}
	
	/// <summary>
	/// Registration waits until the first frame, and the flag makes sure it runs only once.
	/// </summary>
	void Update()
	{
		if(!m_registered)
		{
			Register();
			m_registered = true;
		}
	}
	
	/// <summary>
	/// Reapplies the stored speed, so the new global factor takes effect. A stopped belt (jammed,
	/// paused, emptied or stopped for the joker event) stays stopped.
	/// </summary>
	void OnGlobalSpeedChange(float speed)
	{
		if(!IsJammed && gameObject.animation[m_animname].speed != 0f)
		{
			SetSpeed(m_speed);	
		}
	}
	
	void SearchForAnimname()
	{
		foreach(AnimationState state in animation)
		{
			m_animname = state.name;	
		}
	}
	
	void SearchForRepairLight()
	{
		m_repairlight = GetComponentInChildren<RepairLight>();	
	}
	
	void Register()
	{
		try
		{
			GlobalManager.GetLevel.Luggage.RegisterBelt(this);	
		}
		catch(Exception e)
		{
			LogHandler.fatal(e.Message);	
		}
	}
	
	public void SetSpeed(float speed)
	{
		// Zero is not stored, so StopBelt keeps m_speed for the next StartBelt.
		if(speed != 0f)
		{
			m_speed = speed;
		}

		// For example, speed 1, BeltCorrector 1.2 and GlobalSpeed 2 give a clip speed of 2.4.
		float speedtoset = speed * GlobalManager.GetLevel.BeltCorrector * GlobalManager.GetLevel.GlobalSpeed;
		gameObject.animation[m_animname].speed = speedtoset;
		
		foreach(Luggage l in m_luggage)
		{
			l.m_anim[m_animname].speed = speedtoset;	
		}
		
		if(m_special != null)
		{
			m_special.GetComponent<Animation>()[m_animname].speed = speedtoset;	
		}
	}
	
	public void SetSpecial(SpecialBag s)
	{
		m_special = s;	
		// Copies the belt's current clip speed, so the special bag moves in step even while the
		// belt is stopped.
		s.GetComponent<Animation>()[m_animname].speed = gameObject.animation[m_animname].speed;
	}
	
	public void StopBelt()
	{
		SetSpeed(0);
	}
	
	public void StartBelt()
	{
		// A jammed or paused belt, or one stopped for the joker event, stays stopped.
		if(!m_jammed && !m_ispaused && !m_jokerstopped)
		{
			SetSpeed(m_speed);	
		}
	}
	
	private void StartBeltFirstTime()
	{
		GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.BELT_STARTING);
		StartBelt();
		animation.Play();
	}
	
	public void RegisterLuggage(Luggage luggage)
	{
		// Takes the belt's clip speed, so a new bag matches bags already on the belt, and stands
		// while the belt is stopped.
		float speedtoset = gameObject.animation[m_animname].speed;
		m_luggage.Add(luggage);
		luggage.SetSpeed(speedtoset);
		// The first bag registered plays the start sound and starts the animation; StartBelt leaves
		// a stopped belt stopped.
		if(m_luggage.Count == 1)
		{
			StartBeltFirstTime();	
		}
	}
	
	public void RemoveLuggage(Luggage luggage)
	{
		m_luggage.Remove(luggage);
		// When the last bag leaves, the belt is freed and stopped.
		if(m_luggage.Count == 0)
		{
			m_occupied = false;
			StopBelt();
		}
	}

	public void Jam()
	{
        GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.ALARM_BELT_JAMMED);
		m_jammed = true;
		m_repairlight.ShowJam();
		StopBelt();
	}

	public void Repair()
	{
		// Removes the blink component. Its OnDestroy switches the light off before HideJam runs.
		Destroy(m_repairlight.GetComponent<BlinkingLight>());
		m_repairlight.HideJam();
		m_jammed = false;
		StartBelt();
	}
	
	public void Pause()
	{
		m_ispaused = true;
		StopBelt();
	}
	
	public void UnPause()
	{
		m_ispaused = false;
		
		// A jammed belt stays stopped after unpausing, until Repair restarts it.
		if(!m_jammed)
		{
			StartBelt();
		}
	}

    public Flight MyFlight { get; set; }
	public bool IsJammed { get { return m_jammed; } }
	public bool IsOccupied { get { return m_occupied; } set { m_occupied = value; } }
	public float Speed { get { return m_speed; } }
	public string Name { get { return m_name; } set { m_name = value; } }
	public bool IsPaused { get { return m_ispaused; } }
	public Transform Repairpoint { get { return m_repairpoint; } set { m_repairpoint = value; } }
}
