using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WaitingPosition {
	public Vector3 position;
	public bool taken;
	public Player current;
	
	public WaitingPosition(Vector3 pos,bool tak) {
		position=pos;
		taken=tak;
	}
};

public class WaitingArea : MonoBehaviour {
	
	List<WaitingPosition> m_free=new List<WaitingPosition>();
	List<WaitingPosition> m_taken=new List<WaitingPosition>();
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Initialize() {
		CreateAvailPositions();
	}
	
	
	/// <summary>
	/// Gets the free position.
	/// </summary>
	/// <returns>
	/// The free position.
	/// </returns>
	public Vector3 GetFreePosition() {
		
		// m_free holds the free spots and m_taken the taken ones. The upper bound of the int
		// Random.Range is exclusive, so the last free spot, the one left last, is only picked when
		// it is the only one; with none free, a taken spot is shared.
		if(m_free.Count==0) return m_taken[0].position;
		WaitingPosition tmp=m_free[UnityEngine.Random.Range(0,m_free.Count-1)];
		m_free.Remove(tmp);
		tmp.taken=true;
		m_taken.Add(tmp);
		return tmp.position;
	}
	
	public void LeavePosition(Vector3 v) {
		foreach(WaitingPosition wp in m_taken) {
			if(wp.position==v) {
				wp.taken=false;
				m_taken.Remove(wp);
				m_free.Add(wp);
				break;
			}
		}
	}
	
	private void CreateAvailPositions() {
		float width=transform.localScale.x;
		float height=transform.localScale.z;
		
		// Same layout as Spalier: scale*10 units wide, one slot for every 0.1 of scale.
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
				
				m_free.Add(wp);
			}
		}
		
		m_free.Shuffle();
	}
	
	public void OnDrawGizmos() {
		if(m_free.Count+m_taken.Count==0) {
			return;
		}
		// Free spots are drawn blue and taken ones red.
		foreach(WaitingPosition wp in m_free.Concat(m_taken)) {
			Gizmos.color=Color.blue;
			if(wp.taken) {
				Gizmos.color=Color.red;
			}
			Gizmos.DrawCube(wp.position,Vector3.one*0.5f);	
		}
	}
}
