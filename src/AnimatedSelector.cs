/*
 * Pulses the object's X and Z scale once SetTarget has been called, around a base of 0.5 for a
 * target and 1 otherwise, and holds the Y scale at 0.
 */
using UnityEngine;

public class AnimatedSelector : MonoBehaviour {

    #region private

    private bool m_istarget;
    private float m_scalefactor;
    private bool m_istargetset;

    #endregion

    #region overrides

    // Use this for initialization
    private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
        if(m_istargetset){
            // Adds |sin(5t)|/3, between 0 and 1/3, so a target swings between 0.5 and about 0.83,
            // repeating every π/5 seconds (about 0.63 s).
            float scale = m_scalefactor + Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*5f)/3f);
            transform.localScale = new Vector3(scale,0,scale);
        }
	}

    #endregion

    #region public methods

    public void SetTarget(bool t){
        m_istarget = t;
        if(t){
            m_scalefactor = 0.5f;
        }else{
            m_scalefactor = 1;
        }
        m_istargetset = true;
    }

    #endregion
}
