using UnityEngine;
using System;

public class LuggageModel : MonoBehaviour {
	
	public Texture[] m_main;
	
	private Luggage m_attached;
	
	public bool IsActiveCollider { get; set;}
	
	private float m_randomangle;
	
	public float yoffset;
	
	// Use this for initialization
	void Start () {
		transform.localPosition=new Vector3(0f,yoffset,0f);
	}
	
	/// <summary>
	/// The texture comes from the bag's colour index, so Attached.Attached must be set first.
	/// </summary>
	private void SetLuggage(Luggage l) {
		SetTextureIndex(l.ColorIndex);	
		AssignRandomRotation();
	}
	
	private void SetTextureIndex(int index) {
		// Each model gets its own material so bags can show different textures.
		renderer.material = new Material(Shader.Find("Unlit/Texture")); 		
		renderer.material.mainTexture = m_main[index];
	}
	
	private void AssignRandomRotation() {
		m_randomangle=UnityEngine.Random.Range(0,360);
		transform.Rotate(new Vector3(0f,m_randomangle,0f));
	}
	
	/// <summary>
	/// Undoes the random spin so a carried bag sits in the hand as authored.
	/// </summary>
	public void RotateBack() {
		transform.Rotate(new Vector3(0f,-m_randomangle,0f));
	}
	
	/// <summary>
	/// Gets or sets the attached.
	/// </summary>
	/// <value>
	/// The attached.
	/// </value>
	public Luggage Attached {
		get { 
			return m_attached;
		}
		set { 
			SetLuggage(value);
			m_attached=value;
		}
	}
	
	/// <param name='collider'>
	/// Collider.
	/// </param>
	void OnTriggerEnter(Collider collider) {
		if(!Attached.IsCarried && collider.tag=="Luggage" && !IsActiveCollider&&!collider.GetComponent<LuggageModel>().Attached.IsCarried) {
			collider.GetComponent<LuggageModel>().IsActiveCollider=true;
			Attached.Stop();
		}
	}
	
	/// <summary>
	/// Raises the trigger exit event.
	/// </summary>
	/// <param name='collider'>
	/// Collider.
	/// </param>
	void OnTriggerExit(Collider collider) {
		// Only the bag that stopped resumes; the flagged bag clears its flag, so it stops again on
		// its next collision.
		if(!Attached.IsCarried && collider.tag=="Luggage"  && !IsActiveCollider) {
			Attached.Resume();	
		} else if(collider.tag=="Luggage") {
			IsActiveCollider=false;
		}
	}
}
