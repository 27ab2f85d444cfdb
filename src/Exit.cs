/*
 * Registers itself one second after start as the level's duty exit or normal exit. It tracks
 * passengers while they are inside. A passenger with Duty set who leaves through the normal exit
 * is rolled for a bust. Getting through raises the shared streak index, while a bust resets it to
 * zero. Clowns that enter end their polonaise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Exit : MonoBehaviour
{
	/// <summary>
	/// All three tables are read at the same m_index. At index 2, a smuggler faces a 50 bust
	/// chance, gets multiplier 4 on getting through, or punishment 2 if caught.
	/// </summary>
	private List<int> m_multiplier = new List<int>{2,3,4,5,10,20};
	private List<float> m_punish = new List<float>{1f,1.5f,2f,2.5f,3f,5f};
	private List<int> m_chance = new List<int>{15,25,50,70,90,100};
	public GameObject exitmarker;
	public bool m_duty;
	public GameObject m_indicator;
	private int m_index;
	private List<Player> m_occupying = new List<Player>();
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(RegisterExit());
	}
	
	IEnumerator RegisterExit()
	{
		// ShowIndicator reaches the other exit through these level fields, so both exits must be
		// registered before it is called.
		yield return new WaitForSeconds(1f);
		if(m_duty)
		{
			GlobalManager.GetLevel.DutyExit = this;
		}
		else
		{
			GlobalManager.GetLevel.NormalExit = this;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void ShowIndicator()
	{
		m_indicator.SetActive(true);
		if(m_duty)
		{
			GlobalManager.GetLevel.NormalExit.HideIndicator();
		}
		else
		{
			GlobalManager.GetLevel.DutyExit.HideIndicator();
		}
	}
	
	public void HideIndicator()
	{
		m_indicator.SetActive(false);
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player" || collider.tag == "SelectedPlayer")
		{
			if(collider.GetComponent<Player>() != null)
			{
				m_occupying.Add(collider.GetComponent<Player>());
			}
		}
		
		if(collider.tag == "Clown" && collider.GetComponent<Clown>() != null)
		{
			collider.GetComponent<Clown>().EndPolonaise();
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if(collider.tag == "Player" || collider.tag == "SelectedPlayer")
		{
			if(collider.GetComponent<Player>() != null)
			{
				Player p = collider.GetComponent<Player>();
				
				if(p.Duty && !m_duty)
				{
					GlobalManager.Achievements.Smuggled = true;
					// Integer Range(1,100) returns 1 to 99. At index 5 (chance 100) a bust is
					// certain; at index 0 the chance is 15 in 99.
					p.Busted = UnityEngine.Random.Range(1,100) <= m_chance[m_index];
				}
				
				// This reads Busted even when the roll above did not run, so a Busted value set
				// elsewhere also sounds the alarm and resets the index.
				if(p.Busted && !m_duty)
				{
					GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.DUTY_ALARM);
					p.DutyPunish = m_punish[m_index];
					ResetMultiplier();
				}
				
				if(!p.Busted && p.Duty && !m_duty)
				{
					GlobalManager.Achievements.AddSmuggler();
					GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_DUTY_PASSED);
					p.DutyMultiplier = m_multiplier[m_index];
					AddMultiplier();
				}	
				
				m_occupying.Remove(collider.GetComponent<Player>());
			}
		}
	}
	
	void ResetMultiplier()
	{
		m_index = 0;			
	}
	
	void AddMultiplier()
	{
		// The index stops at the last entry, 5, so a long streak stays at multiplier 20 with
		// chance 100.
		if(m_index < m_chance.Count - 1)
		{
			m_index ++;
		}
	}
}
