/*
 * A bag on a belt, with its model, animation and registrations. Setting Type loads the model under
 * m_locator, and the model's trigger code halts and restarts the belt animation through Stop and
 * Resume. Attached must be set before Type, because the model reads ColorIndex for its texture as
 * it is linked. AttachToPlayer ends the belt ride: the bag is marked carried, put in the player's
 * hand or cart and taken off its belt.
 */
using UnityEngine;
using System;

public class Luggage : MonoBehaviour {

	public enum LuggageType{ SPORTBAG, HARDCASE, TROLLY, GUITAR, SURFBOARD, BEAUTYCASE, GIFT, TUSK, CLOTHBAG, CHILDLUGGAGE, PACKAGE, BACKPACK,TERRARIUM,CORAL,SAFE,BOTTLE,FOLDER,PELT,MONEYBAG,JERSEY,ROPE,CAMERA,WALKING_AID,SHOPPING_BAG,BUSY_BAG,LAPTOP_CASE};
	
	private bool m_iscarried;
	private Belt m_attachedbelt;
	private int m_index;
	private FlightLuggage m_attachedluggage;
	
	public GameObject m_locator;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void AttachToPlayer(Player player) {
		GlobalManager.Achievements.AddLuggage();
		IsCarried=true;
		// The model's collider is turned off so the carried bag raises no more trigger events.
		m_model.collider.enabled=false;
		// Undoes the random yaw the model got when it was linked, so every bag of a type sits in
		// the hand the same way.
		m_model.RotateBack();
		m_anim.Stop();
		m_attachedluggage.collected=true;
		if(!player.HasCart) {
			transform.parent=player.m_righthand;
			// The list includes this transform itself, so the whole hierarchy is reset before the
			// per-type offsets below are applied.
			Transform[] children=GetComponentsInChildren<Transform>();
			foreach(Transform t in children) {
				t.localPosition=Vector3.zero;
				t.localRotation=Quaternion.Euler(Vector3.zero);
				t.localScale=Vector3.one;
			}
			// Hand offsets per type; any other type keeps the zero pose set above, and BOTTLE only
			// gets a position.
			switch(m_type) {
				case LuggageType.SPORTBAG:
					transform.localPosition=new Vector3(0.01f,0,0);
					transform.localRotation=Quaternion.Euler(new Vector3(0,291,26));
					break;
				case LuggageType.HARDCASE:
					transform.localPosition=new Vector3(0.01f,0.002f,-0.01f);
					transform.localRotation=Quaternion.Euler(new Vector3(343,25,0));
					break;
				case LuggageType.TROLLY:
					transform.localPosition=new Vector3(0,-0.01f,-0.04f);
					transform.localRotation=Quaternion.Euler(new Vector3(297,20,4));
					break;
				case LuggageType.BOTTLE:
					transform.localPosition=new Vector3(0.01f,0,-0.015f);
					break;
				case LuggageType.BACKPACK:
					transform.localPosition=new Vector3(-0.05f,0.024f,-0.03f);
					transform.localRotation=Quaternion.Euler(new Vector3(0,23.31f,0));
					transform.localScale=new Vector3(2,2,2);
					break;
				default: break;
			}
		}
		else {
			player.Cart.AttachLuggage(this.gameObject);	
		}
		m_attachedbelt.RemoveLuggage(this);
	}
	
	private float m_oldspeed;
	private bool m_isstopped;
	public void SetSpeed(float speed) {
		foreach (AnimationState state in m_anim)
		{
			state.speed=speed;
		 } 
	}
	
	/// <summary>
	/// Stops the movement of the luggage.
	/// </summary>
	public void Stop() {
		// The guard stops a second Stop from overwriting the saved speed with zero; e.g. speed 1.5
		// is saved and set to 0, and Resume restores 1.5.
		if(!m_isstopped) {
			m_isstopped=true;
			foreach (AnimationState state in m_anim)
			{
				m_oldspeed=state.speed;
		 	} 
			SetSpeed(0);
		}
	}
	
	/// <summary>
	/// Resumes the movement of the luggage, if Stop stopped it.
	/// </summary>
	public void Resume() {
		if(m_isstopped) {
			m_isstopped=false;
			SetSpeed(m_oldspeed);
		}
	}
	
	private LuggageModel m_model;
	private LuggageType m_type;
	private int m_colorindex;
	
	/// <summary>
	/// Unlisted types fall back to the sportsbag model. The bottle also schedules its tutorial
	/// after 8/GlobalSpeed seconds, e.g. 4 seconds at GlobalSpeed 2.
	/// </summary>
	private void LoadModel(LuggageType type) {
		GameObject go;
		switch(type) {
			case LuggageType.BACKPACK: go=(GameObject)Instantiate(Resources.Load("Prefabs/Luggage/Models/backpack")); break;
			case LuggageType.HARDCASE: go=(GameObject)Instantiate(Resources.Load("Prefabs/Luggage/Models/hardcase")); break;
			case LuggageType.SPORTBAG: go=(GameObject)Instantiate(Resources.Load("Prefabs/Luggage/Models/sportsbag")); break;
			case LuggageType.TROLLY: go=(GameObject)Instantiate(Resources.Load("Prefabs/Luggage/Models/trolly")); break;
			case LuggageType.BOTTLE: go=(GameObject)Instantiate(Resources.Load("Prefabs/Luggage/Models/champagneBottle")); StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_CHAMPAIGN,8/GlobalManager.GetLevel.GlobalSpeed)); break;
			case LuggageType.CORAL: go=(GameObject)Instantiate(Resources.Load("Prefabs/Luggage/Models/coral")); break;
			default: go=(GameObject)Instantiate(Resources.Load("Prefabs/Luggage/Models/sportsbag")); break;
		}
		m_model=go.GetComponent<LuggageModel>();
		// Linking the model makes it take its texture from ColorIndex and a random yaw.
		m_model.Attached=this;
		go.transform.parent=m_locator.transform;
		go.transform.localPosition=Vector3.zero;
	}
	
	public bool IsCarried {
		get{ return m_iscarried;}
		set{ m_iscarried=value;}
	}
	
	public LuggageType Type {
		get { return m_type;}
		// The model is loaded before the type is stored, and each set loads another model.
		set { LoadModel(value); m_type=value; }	
	}
	
	public Belt AttachedBelt {
		get { return m_attachedbelt;}
		set { 
			m_attachedbelt=value;
			// The new belt is told of the bag on every set, so the value must not be null.
			m_attachedbelt.RegisterLuggage(this); 
		}
	}
	
	public FlightLuggage Attached {
		get { return m_attachedluggage;}
		set { m_colorindex=value.ColorIndex; m_attachedluggage=value; }
	}
	
	public int Index {
		get { return m_index;}
		set { 
			m_index=value;
			// Each set registers the bag with the level's luggage under the new index.
			GlobalManager.GetLevel.Luggage.RegisterLuggage(this,m_index);
		}
	}
	
	public int ColorIndex {
		get { return m_colorindex;}	
	}
	
	public LuggageModel Model {
		set { this.m_model=value; }
	}
	
	public bool Inactive {
		get;
		set;
	}
	
	public Animation m_anim;
}
