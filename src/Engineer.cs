/*
 * Drives a belt engineer that is sent to one belt's repair point, repairs for four seconds and
 * walks out. Start sets only the walking speed, so the caller must run LoadModel before SetBelt:
 * walking, stopping and speed changes all use the animator and model it creates. SetBelt starts
 * the walk, and SetHasReachedRepairPoint, called from outside on arrival, starts RepairBelt.
 * Update only follows the level pause.
 */
using UnityEngine;
using System.Collections;

public class Engineer : MonoBehaviour {

    #region private

    private Belt m_belt;
    private Animator m_anim;
    private GameObject m_model;
    private bool m_repairing;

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
        m_aifollow.speed = 2.5f * GlobalManager.GetLevel.GlobalSpeed;
        LevelManager.OnSpeedChange += OnGlobalSpeedChange;
    }

    private void OnDisable() {
        LevelManager.OnSpeedChange -= OnGlobalSpeedChange;
    }

    private void OnGlobalSpeedChange(float speed){
        m_anim.speed = 2.5F * speed;
        m_aifollow.speed = 2.5f*speed;
    }

    // Update is called once per frame
    private void Update () {

        if (GlobalManager.GetLevel.IsPaused && !IsPaused) {
            Pause();
        }

        if (!GlobalManager.GetLevel.IsPaused && IsPaused) {
            UnPause();
        }

    }
    #endregion

    public void SetBelt(Belt b){
        m_aifollow.speed = 2.5f * GlobalManager.GetLevel.GlobalSpeed;
        m_belt = b;
        // Repairpoint is a Transform; the engineer walks to its position here, and RepairBelt
        // later copies its localRotation.
        SetTarget(b.Repairpoint.position);
    }

    public void LoadModel() {
        GameObject model = (GameObject)Instantiate(Resources.Load("Prefabs/Models/engineer"));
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

    private void Pause() {
        IsPaused = true;
        StopMoving();
    }

    private void UnPause() {
        IsPaused = false;
        // A repair in progress keeps the engineer standing when the game resumes.
        if (!m_repairing) {
            StartMoving();
        }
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

    public void SetHasReachedRepairPoint(){
        // Each call starts a new RepairBelt coroutine; none is guarded against a second start.
        StartCoroutine(RepairBelt());
    }

    private IEnumerator RepairBelt(){
        m_repairing = true;
        StopMoving();
        // With the root rotation zeroed, the repair point's copied local rotation becomes the
        // model's facing in world space.
        transform.rotation = Quaternion.Euler(Vector3.zero);
        m_model.transform.localRotation = m_belt.Repairpoint.localRotation;
        m_anim.SetBool("repair",true);
        // Two repair sounds play two seconds apart. The belts are fixed only after both waits,
        // four seconds in all.
        GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.REPAIR);
        yield return new WaitForSeconds(2f);
        GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.REPAIR);
        yield return new WaitForSeconds(2f);
        // Repairs every jammed belt in the luggage system, not only m_belt.
        GlobalManager.GetLevel.Luggage.RepairJammedBelts();
        ExitBuilding();
    }

    private void ExitBuilding(){
        m_model.transform.localRotation = Quaternion.Euler(Vector3.zero);
        // Clears the repair pose and m_repairing, so a later UnPause lets the engineer walk again.
        m_anim.SetBool("repair",false);
        m_repairing = false;
        SetTarget(GlobalManager.GetLevel.LevelExit);
    }
}
