/*
 * When a passenger who needs a cart and has none enters the trigger, a cart is spawned from the
 * prefab. It is parented to the passenger only after AttachCart accepts it.
 */
using UnityEngine;

public class Cartstation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" || col.tag == "SelectedPlayer")
        {
            if (col.GetComponent<Player>() != null)
            {
                Player p = col.GetComponent<Player>();
                if (p.NeedsCart && !p.HasCart)
                {
                    GameObject c = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Elements/cart"));
                    Cart cart = c.GetComponent<Cart>();
                    bool isok = p.AttachCart(cart);
                    // A refused cart is destroyed before the trolley achievement is counted, so
                    // neither the object nor the count remains.
                    if (!isok)
                    {
                        GameObject.Destroy(c);
                        return;
                    }
                    GlobalManager.Achievements.AddTrolley();
                    c.transform.parent = p.transform;
                    c.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
            }
        }
    }
}
