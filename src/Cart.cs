/*
 * Stacks luggage on a cart that sits 1.9 units below its parent. Each bag's child transforms are
 * reset, and each new bag is placed higher than the last.
 */
using UnityEngine;

public class Cart : MonoBehaviour {
	
	private int m_luggagecount = 0;

	// Use this for initialization
	void Start () {
		transform.localPosition = new Vector3(0f, -1.9f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void AttachLuggage(GameObject g)
    {
        g.transform.parent = transform;
		Transform[] children = g.GetComponentsInChildren<Transform>();
		foreach(Transform c in children)
		{
			c.localPosition = Vector3.zero;
			c.localScale = Vector3.one;
		}

        // Each bag sits 0.02 above the one before it. The third bag (count 2) lands at y = 0.03 +
        // 2 × 0.02 = 0.07.
        g.transform.localPosition = new Vector3(0f, 0.03f + m_luggagecount * 0.02f, 0.06f);
        g.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        g.transform.localRotation = Quaternion.Euler(new Vector3(0f, 300f, 0f));
		m_luggagecount++;
    }
}
