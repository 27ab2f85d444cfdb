/*
 * Steers a police officer that chases the thief object tagged Bugglar at twice the base walking
 * speed and leaves after the catch. Update has no pause handling. While the cop has no thief it
 * looks one up each frame, heads for the exit if none is found, and starts Catch within two units.
 * Catch hands the luggage back through Bugglar.Catch and sends the thief out. After 0.2 seconds it
 * removes the cop from the player manager, marks the event finished and walks the cop out.
 */
using UnityEngine;
using System.Collections;

public class Cop : MonoBehaviour {

    #region private

    private Animator m_anim;
    private GameObject m_model;
    private Bugglar m_target;
    private bool m_hastarget;
    private bool m_hasreachedtarget;

    #endregion

    #region public

    public AIFollow m_aifollow;

    #endregion

    #region overrides

    // Use this for initialization
    private void Start () {
        // Twice the base speed of the other visitors, kept in step with the global speed by
        // OnGlobalSpeedChange.
        m_aifollow.speed = 2f * GlobalManager.GetLevel.GlobalSpeed;
        m_hastarget = false;
        LoadModel();
        LevelManager.OnSpeedChange += OnGlobalSpeedChange;
    }

    private void OnDisable() {
        LevelManager.OnSpeedChange -= OnGlobalSpeedChange;
    }

    private void OnGlobalSpeedChange(float speed){
        m_anim.speed = 2.5F * speed;
        m_aifollow.speed = 2f*speed;
    }

    // Update is called once per frame
    private void Update () {

        if(!m_hasreachedtarget){
            // A thief who has left by now is searched for again.
            if(!m_hastarget || m_target==null){
                m_target = SearchBugglar();    
                if(m_target!=null){
                    m_hastarget = true;
                }else{
                    // The cop heads out but keeps searching each frame while m_hasreachedtarget is
                    // false, so a thief found later is still chased.
                    ExitBuilding();
                }
            }

            if(m_hastarget && m_target!=null){
                SetTarget(m_target.transform.position);
                // The catch range is two units, against one for the other visitors. Catch sets
                // m_hasreachedtarget before its first yield, so this block stops on the next frame
                // and Catch starts only once.
                if(Vector3.Distance(transform.position,m_target.transform.position)<2f){
                    StartCoroutine(Catch());
                }
            }
        }
    }

    #endregion

    private void LoadModel() {
        GameObject model = (GameObject)Instantiate(Resources.Load("Prefabs/Models/cop"));
        model.transform.parent = transform;
        model.transform.localPosition = new Vector3(0f,-1.9f,0f);
        m_anim = model.GetComponent<Animator>();
        m_anim.speed = 2.5F * GlobalManager.GetLevel.GlobalSpeed;
        m_model = model;
    }

    private void SetTarget(Vector3 p){
        m_aifollow.targetposition = p;
        StartMoving();
    }

    private void StartMoving(){
        m_anim.speed = 2.5F * GlobalManager.GetLevel.GlobalSpeed;
        m_anim.SetFloat("speed",1.1f);
        m_aifollow.Resume();
    }

    private void StopMoving(){
        m_anim.speed = 1F * GlobalManager.GetLevel.GlobalSpeed;
        m_anim.SetFloat("speed",0);
        m_aifollow.Stop();
    }

    private Bugglar SearchBugglar(){
        // Null once the thief has left.
        GameObject thief = GameObject.FindGameObjectWithTag("Bugglar");
        return thief != null ? thief.GetComponent<Bugglar>() : null;
    }

    public void ExitBuilding(){
        m_model.transform.localRotation = Quaternion.Euler(Vector3.zero);
        SetTarget(GlobalManager.GetLevel.LevelExit);
    }

    public IEnumerator Catch(){
        GlobalManager.Achievements.AddThief(); 
        m_hasreachedtarget = true;
        // A flat 1, not scaled by GlobalSpeed; the next OnSpeedChange sets it back to twice the
        // new speed.
        m_aifollow.speed = 1f;
        // Bugglar.Catch clears CarriesLuggage, so the thief's own Exit later skips
        // SetEventFinished and the event is finished only once, here below.
        m_target.Catch();
        m_target.ExitBuilding();
        yield return new WaitForSeconds(0.2f);
        GlobalManager.GetLevel.Players.RemoveCop();
        GlobalManager.GetLevel.Events.SetEventFinished();
        ExitBuilding();
    }
}
