/*
 * Runs the aquarium as a paid show. Each credit buys 20 seconds of lit textures and a global
 * patience factor of 0.9. When the last credit runs out, the textures go dark again and the factor
 * returns to 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class Aquarium : MonoBehaviour
{
	public List<Material> m_materials;
	public List<Texture> m_littextures, m_darktextures;
	public Transform m_target;
	
	private const float m_playconst = 20f;
	private float m_play = m_playconst;
	private int m_credits;
	private bool m_aquastarted;
	
	// Use this for initialization
	void Start ()
	{
		m_credits = 0;
		Darken();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_credits > 0)
		{
			if(!m_aquastarted)
			{
				Lighten();	
				
				GlobalManager.GetLevel.GlobalPatienceFactor = 0.9f;
				m_aquastarted = true;
			}

			// Each time the timer expires it refills to 20 and uses up one credit, so two credits
			// keep the aquarium lit for about 40 seconds.
			if(m_play <= 0f)
			{
				m_play = m_playconst;
				m_credits --;
				if(m_credits == 0)
				{
					Darken();
					GlobalManager.GetLevel.GlobalPatienceFactor = 1f;
					m_aquastarted = false;
				}
			}
			
			m_play -= Time.deltaTime;
		}
	}
	
	private void Lighten()
	{
		for(int i=0;i<m_materials.Count;i++)
		{
			// Texture lists are indexed by material position, so each list needs at least as many
			// entries as m_materials.
			m_materials[i].mainTexture = m_littextures[i];
		}
	}
	
	private void Darken()
	{
		for(int i=0;i<m_materials.Count;i++)
		{
			m_materials[i].mainTexture = m_darktextures[i];
		}
	}
	
	public void GiveCredit()
	{
		m_credits ++;	
	}
}
