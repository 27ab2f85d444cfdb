/*
 * Toggles the attached light every half second, and switches it off when the component is disabled
 * or destroyed.
 */
using UnityEngine;
using System.Collections;

public class BlinkingLight : MonoBehaviour
{
	private float m_interval = 0.5f;
	
	IEnumerator Start()
	{
	    while (true)
		{
	        yield return new WaitForSeconds(m_interval);
	        light.enabled = !light.enabled;
	    }
	}
	
	void OnDestroy()
	{
		light.enabled = false;
	}
	
	void OnDisable()
	{
		light.enabled = false;
	}
	
	void Update()
	{
	}
}
