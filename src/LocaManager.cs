using UnityEngine;

/// <summary>
/// Holds no logic; attaching it has no effect.
/// </summary>
public class LocaManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
