using UnityEngine;
using System.Collections;

public class WobblingButton : MonoBehaviour
{
	private Vector3 m_scale;
	
	void Awake()
	{
		m_scale = transform.localScale;
	}
	
	/// <summary>
	/// Pulses the scale by up to 10 percent, about once a second.
	/// </summary>
	void Update()
	{
		transform.localScale = m_scale * (1f + 0.1f * Mathf.Sin(Time.time * 6f));
	}
	
	/// <summary>
	/// Leaves the button at its own size when the wobble is removed.
	/// </summary>
	void OnDestroy()
	{
		transform.localScale = m_scale;
	}
}
