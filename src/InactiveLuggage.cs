/*
 * On Drop, detaches the object from its parent. Five seconds later it is put back at the local
 * origin of Attached and this component is removed.
 */
using UnityEngine;

public class InactiveLuggage : MonoBehaviour
{
    public GameObject Attached { get; set; }
    public Luggage AttachedLuggage { get; set; }
    private bool Dropped { get; set; }
	private float m_droptimer = 5f;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
    {
		// The timer runs only after Drop; until then Update does nothing.
		if(m_droptimer <= 0)
        {
            ReturnToAttached();
        }
        if (Dropped)
        {
            m_droptimer -= Time.deltaTime;
        }
    }

    public void Drop()
    {
        transform.parent = null;
        Dropped = true;
    }

    private void ReturnToAttached()
    {
        transform.parent = Attached.transform;
        transform.localPosition = Vector3.zero;
        Destroy(this);

    }
}
