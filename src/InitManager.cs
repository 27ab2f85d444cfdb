using UnityEngine;
using System.Collections;

public class InitManager : MonoBehaviour {

	private bool m_bInitFinished = false; // all components have been created
    // Use this for initialization
    IEnumerator Start()
    {
        // Creates the global object only when none exists, so a scene reload does not make a
        // second singleton.
        if (GameObject.Find("GlobalManager") == null)
        {
            GameObject go = new GameObject();
            go.name = "GlobalManager";
            go.AddComponent<GlobalManager>();
        }
		yield return null;
        // Its Awake has already set the instance by now, but IsInitialized stays false until
        // NewMenu's coroutine finishes.
        while (!GlobalManager.GetInstance.IsInitialized()) // is every thing created?
        {
            yield return null;
        }

		m_bInitFinished = true;
		yield return null;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
    }
}
