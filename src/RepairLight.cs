using UnityEngine;

public class RepairLight : MonoBehaviour {

	public Material m_normal;
	public Material m_jammed;
	
	public GameObject m_bulb;
	public GameObject m_glow;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Swaps in the jam material, starts the blink animation and turns on the glow; HideJam undoes
	/// all three.
	/// </summary>
	public void ShowJam() {
		m_bulb.renderer.material=m_jammed;
		animation.Play();
		m_glow.SetActive(true);
	}
	
	public void HideJam() {
		m_bulb.renderer.material=m_normal;
		animation.Stop();
		m_glow.SetActive(false);
	}
}
