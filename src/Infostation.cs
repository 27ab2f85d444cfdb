using UnityEngine;

public class Infostation : MonoBehaviour {

    public Player CurrentUser { get; private set;}
    public bool Occupied { get; set; }
    public bool IsUsed { get; private set; }
    public GameObject m_position;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Any passenger entering marks the desk as used, unless a sick one is using it. Only a sick
    /// passenger stops here and has a doctor spawned.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player" || collider.tag == "SelectedPlayer")
        {
            if (collider.GetComponent<Player>() != null)
            {

                Player p = collider.GetComponent<Player>();
                // A passenger walking through does not take the desk from a sick one using it.
                if (CurrentUser == null || !CurrentUser.IsUsingInfo)
                {
                    IsUsed = true;
                    CurrentUser = p;
                }
                if (p.Sick)
                {
                    GlobalManager.GetLevel.Players.SpawnDoctor();
                    p.UseInfo();
                    p.StopMoving();
				}
            }
        }
    }
    void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Player" || collider.tag == "SelectedPlayer")
        {
            if (collider.GetComponent<Player>() != null)
            {
                Player p = collider.GetComponent<Player>();
                // Only the current user leaving frees the desk, so other passengers walking
                // through leave it as it is.
                if (p == CurrentUser)
                {
                    IsUsed = false;
                    Occupied = false;
                }
            }
        }
    }
}
