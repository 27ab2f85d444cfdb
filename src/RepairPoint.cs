/*
 * Notifies an Engineer-tagged collider entering this trigger that it reached its repair point.
 */
using UnityEngine;

public class RepairPoint : MonoBehaviour {
	
	public RepairPoint() {
	}
	
	void OnTriggerEnter(Collider col) {
		if(col.gameObject.tag == "Engineer") {
			col.GetComponent<Engineer>().SetHasReachedRepairPoint();
		}
	}
	
}
