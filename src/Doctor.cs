/*
 * Steers a doctor that walks at twice the base speed to a sick Player from GetSickPerson, stands
 * by them for four seconds, cures them and walks out. Update follows the level pause. Until a
 * patient is reached it searches, follows the patient and starts Cure within one unit. m_iscuring
 * keeps UnPause from restarting the walk during the four-second stand.
 */
using UnityEngine;
using System.Collections;

public class Doctor : MonoBehaviour {

    #region private

    private Animator m_anim;
    private GameObject m_model;
    private Player m_target;
    private bool m_hastarget;
    private bool m_hasreachedtarget;
    private bool m_iscuring;

    #endregion

    #region public

    public AIFollow m_aifollow;

    #endregion

    #region properties

    private bool IsPaused { get; set; }

    #endregion

    #region overrides

    // Use this for initialization
    private void Start () {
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

        if (GlobalManager.GetLevel.IsPaused && !IsPaused) {
            Pause();
        } 

        if(!GlobalManager.GetLevel.IsPaused && IsPaused) {
            UnPause();
        }

        if(!m_hasreachedtarget && !IsPaused){
            if(!m_hastarget){
                m_target = SearchSick();    
                if(m_target!=null){
                    m_hastarget = true;
                }else{
                    // With no sick player the doctor heads out, but m_hastarget stays false. The
                    // search repeats every frame, and a player who falls sick later turns the
                    // doctor back.
                    ExitBuilding();
                }
            }

            if(m_hastarget && m_target!=null){
                SetTarget(m_target.transform.position);
                if(Vector3.Distance(transform.position,m_target.transform.position)<1f){
                    // Cure sets m_hasreachedtarget before its first yield, so Update stops chasing
                    // and Cure starts only once.
                    StartCoroutine(Cure());
                }
            }
        }
    }

    #endregion

    private void Pause() {
        IsPaused = true;
        StopMoving();
    }

    private void UnPause() {
        IsPaused = false;
        // During a cure, unpausing leaves the doctor standing; Cure's ExitBuilding restarts the
        // walk.
        if (!m_iscuring) {
            StartMoving();
        }
    }

    private void LoadModel() {
        GameObject model = (GameObject)Instantiate(Resources.Load("Prefabs/Models/doctor"));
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

    private Player SearchSick(){
        return GlobalManager.GetLevel.Players.GetSickPerson();
    }

    public void ExitBuilding(){
        m_model.transform.localRotation = Quaternion.Euler(Vector3.zero);
        SetTarget(GlobalManager.GetLevel.LevelExit);
    }

    public IEnumerator Cure(){
        m_iscuring = true;
        StopMoving();
        m_hasreachedtarget = true;
        // A flat 1, not scaled by GlobalSpeed, used on the walk out until OnSpeedChange sets it to
        // twice the new speed.
        m_aifollow.speed = 1f;
        yield return new WaitForSeconds(4f);
        GlobalManager.Achievements.AddDoctor(); 
        // The cure lands only after the four-second wait, on whichever Player m_target holds at
        // that moment.
        m_target.Cure();
        m_iscuring = false;
        ExitBuilding();
    }
}
