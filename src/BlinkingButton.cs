using UnityEngine;
using System.Collections;

public class BlinkingButton : MonoBehaviour
{
	public UISprite m_background;
	private float m_timer = 0.5f;
	
	/// <summary>
	/// A button shown again gets a fresh blinker, so the newest one removes any older one left on
	/// the same object.
	/// </summary>
	void Start()
	{
		foreach(BlinkingButton b in GetComponentsInChildren<BlinkingButton>())
		{
			if(b != this && b.gameObject == gameObject)
			{
				Destroy(b);
			}
		}
	}
	
	/// <summary>
	/// Toggles the background every 0.5 seconds while enabled.
	/// </summary>
	void Update()
	{
		m_timer -= Time.deltaTime;
		if(m_timer <= 0)
		{
			m_timer = 0.5f;
			m_background.alpha = m_background.alpha == 1f ? 0f : 1f;
		}
	}
	
	/// <summary>
	/// Leaves the background shown when the blinker is disabled or removed.
	/// </summary>
	void OnDisable()
	{
		if(m_background != null)
		{
			m_background.alpha = 1f;
		}
	}
}
