/*
 * Walks a driver to the DriverSpot marker, stops within 3 units and shows a sign. The driver then
 * waits for the level's pickup person. When that person is within 1 unit and carrying a bag,
 * Pickmeup is called on them and the driver heads for the level exit. Movement goes through
 * AIFollow, paired with Animator speed values. If there is no DriverSpot, the driver heads for the
 * exit instead.
 */
using UnityEngine;

public class Driver : MonoBehaviour
{
	public AIFollow m_aifollow;
	private Animator m_anim;
	private GameObject m_model, m_sign;
	private GameObject m_target;
	private bool m_hastarget;
	private bool m_hasreachedtarget;
	private bool m_pickedup;
	
	// Use this for initialization
	void Start()
	{
		m_hastarget = false;
		LoadModel();	
	}
	
	// Update is called once per frame
	void Update()
	{
		if(!m_hasreachedtarget)
		{
			if(!m_hastarget)
			{
				m_target = SearchDriverSpot();
				if(m_target != null)
				{
					m_hastarget = true;	
				}
				else
				{
					// If no spot is found, m_hastarget stays false, so the search and ExitBuilding
					// repeat every frame.
					ExitBuilding();	
				}
			}
			
			if(m_hastarget && m_target != null)
			{
				// The target is re-sent every frame, which also calls Resume on AIFollow each
				// frame until the driver arrives.
				SetTarget(m_target.transform.position);
				
				if(Vector3.Distance(transform.position, m_target.transform.position) < 3f)
				{
					m_hasreachedtarget = true;
					StopMoving();
					ShowShield();
				}
			}
		}
		
		// m_pickedup makes sure Pickmeup and ExitBuilding run only once after the driver arrives.
		if(m_hasreachedtarget && !m_pickedup && Vector3.Distance(GlobalManager.GetLevel.Players.GetPickupPerson().transform.position, transform.position) <= 1)
		{
			if(GlobalManager.GetLevel.Players.GetPickupPerson().IsCarryingBag)
			{
				m_pickedup = true;
				GlobalManager.GetLevel.Players.GetPickupPerson().Pickmeup();
				ExitBuilding();
			}
		}
	}
	
	void LoadModel()
	{
		GameObject model = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Models/driver"));
		model.transform.parent = transform;
		model.transform.localPosition = new Vector3(0,-1.9f,0);
		m_anim = model.GetComponent<Animator>();
		m_anim.speed = 2.5f;
		m_model = model;
		// The sign is looked up by the name "schild" across the whole scene, not only under the
		// loaded model.
		m_sign = GameObject.Find("schild");
		HideShield();
	}
	
	void SetTarget(Vector3 p)
	{
		m_aifollow.targetposition = p;
		StartMoving();	
	}
	
	void StartMoving()
	{
		m_anim.speed = 2.5f;
		m_anim.SetFloat("speed", 1.1f);
		m_aifollow.Resume();	
	}
	
	void StopMoving()
	{
		m_anim.speed = 1f;
		m_anim.SetFloat("speed", 0f);
		m_aifollow.Stop();	
	}
	
	GameObject SearchDriverSpot()
	{
		return GameObject.Find("Level/Worldmarkers/DriverSpot");	
	}
	
	public void ExitBuilding()
	{
		HideShield();
		m_model.transform.localRotation = Quaternion.Euler(Vector3.zero);
		SetTarget(GlobalManager.GetLevel.LevelExit);
	}
	
	public Vector3 FrontPosition()
	{
		return transform.position + Vector3.forward * 0.3f;	
	}
	
	void ShowShield()
	{
		m_anim.SetBool("shield", true);
		m_sign.SetActive(true);
	}
	
	void HideShield()
	{
		m_anim.SetBool("shield", false);	
		m_sign.SetActive(false);
	}
}
