using UnityEngine;

public class Wagon : MonoBehaviour {
	
	public ParticleSystem[] Shots;
	
	/// <summary>
	/// Gets a value indicating whether this instance has passed exit or not.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance has passed exit; otherwise, <c>false</c>.
	/// </value>
	private bool HasPassedExit { get; set;}
	private bool ShouldGrow { get; set;}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {	
		// Growth stops once the x scale reaches 10; scale rises by 3 units per second, so from 1
		// that takes about 3 seconds.
		if(transform.localScale.x>=10) {
			ShouldGrow=false;
		}
		if(ShouldGrow) {
			transform.localScale=new Vector3(Mathf.MoveTowards(transform.localScale.x,10,3*Time.deltaTime),
			                                    Mathf.MoveTowards(transform.localScale.y,10,3*Time.deltaTime),
											Mathf.MoveTowards(transform.localScale.z,10,3*Time.deltaTime));	
		}
		
		// The wagon always moves forward at 1.5 units per second, whether or not it grows.
		transform.Translate(Vector3.forward*Time.deltaTime*1.5f);
	}
	
	/// <summary>
	/// The first door pass fires the shots and starts growth; the second ends the joker event and
	/// removes the wagon 4 seconds later.
	/// </summary>
	public void SetDoorPassed() {
		GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.WAGON);
		if(!HasPassedExit) {
			HasPassedExit=true;
			foreach(ParticleSystem ps in Shots) {
				ps.gameObject.SetActive(true);	
			}
			ShouldGrow=true;
		}
		else {
			GlobalManager.GetLevel.Players.StopJokerEvent();
			GameObject.Destroy(gameObject,4);
		}
	}
}
