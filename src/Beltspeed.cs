using UnityEngine;

/// <summary>
/// Holds a per-belt correction value set in the inspector.
/// </summary>
public class Beltspeed : MonoBehaviour {
	
	public float corrector;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
