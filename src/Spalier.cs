/*
 * Builds a grid of waiting spots over the object's footprint at Start and hands them out:
 * GetFreePosition marks the first untaken spot as taken, and LeavePosition frees the spot with the
 * given position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spalier : MonoBehaviour {

	List<WaitingPosition> m_all=new List<WaitingPosition>();
	
	// Use this for initialization
	void Start () {
		CreateAvailPositions();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	/// <summary>
	/// Gets the free position.
	/// </summary>
	/// <returns>
	/// The free position.
	/// </returns>
	public Vector3 GetFreePosition() {
		foreach(WaitingPosition wp in m_all) {
			if(!wp.taken) {
				wp.taken=true;
				return wp.position;
			}
		}
		// When every spot is taken, the first spot is handed out again without being marked, so it
		// is shared.
		return m_all[0].position;
	}
	
	public void LeavePosition(Vector3 v) {
		foreach(WaitingPosition wp in m_all) {
			if(wp.position==v) {
				wp.taken=false;
				break;
			}
		}
	}
	
	private void CreateAvailPositions() {
		float width=transform.localScale.x;
		float height=transform.localScale.z;
		
		// The half-extent is scale×10/2; e.g. x at 0 with scale 2 gives spots at −10, −9 and so
		// on, one unit apart.
		float xstart=transform.position.x-width*10/2;
		float zstart=transform.position.z-height*10/2;
		
		float spacing=1f;

		int elements_height=(int)(height/0.1f);
		int elements_width=(int)(width/0.1f);
		for(int i=0;i<elements_height;i++) {
			for(int j=0;j<elements_width;j++) {
				float xpos=xstart+j*spacing;
				float zpos=zstart+i*spacing;
				
				Vector3 pos=new Vector3(xpos,0,zpos);
				
				WaitingPosition wp=new WaitingPosition(pos,false);
				
				m_all.Add(wp);
			}
		}
		
		m_all.Shuffle();
	}
	
	public void OnDrawGizmos() {
		if(m_all.Count==0) {
			return;
		}
		foreach(WaitingPosition wp in m_all) {
			Gizmos.color=Color.green;
			if(wp.taken) {
				Gizmos.color=Color.black;
			}
			Gizmos.DrawCube(wp.position,Vector3.one*0.5f);	
		}
	}
}
