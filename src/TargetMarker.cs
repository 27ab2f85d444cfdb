/*
 * A bobbing, pulsing marker that hides while any player is inside its trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetMarker : MonoBehaviour {
	
	Vector3 StartingPosition { get; set; }
	Vector3 StartingScale { get; set; }
	
	// Use this for initialization
	void Start () {
		StartingPosition=transform.localPosition;
		StartingScale=transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		// |sin(1.5t)| goes from 0 to 1 and back every π/1.5 ≈ 2.1 seconds; at its peak, near t ≈
		// 1.05 s, the marker sits 0.1 lower and its x and z scales are 1 smaller.
		transform.localPosition=new Vector3(StartingPosition.x,StartingPosition.y-Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*1.5f))/10f,StartingPosition.z);
		transform.localScale=new Vector3(StartingScale.x-Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*1.5f)),StartingScale.y,StartingScale.z-Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*1.5f)));
	}
	
	private List<GameObject> m_occupiers=new List<GameObject>();
	
	
	void OnTriggerEnter(Collider col) {
		if(col.tag=="Player"||col.tag=="SelectedPlayer")
		{	
			if(col.GetComponent<Player>()!=null) {
				m_occupiers.Add(col.gameObject);
				renderer.enabled=false;
			}
		}
	}
	
	void OnTriggerExit(Collider col) {
		if(m_occupiers.Contains(col.gameObject)) {
			m_occupiers.Remove(col.gameObject);
		}
		// The marker is shown again only once the last tracked player has left.
		if(m_occupiers.Count==0) {
			renderer.enabled=true;
		}
	}
}
