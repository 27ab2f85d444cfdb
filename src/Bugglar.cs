using UnityEngine;

/// <summary>
/// Heads for a random traveller, steals on contact, then walks to the exit; the cop button becomes
/// available on the theft.
/// </summary>
public class Bugglar : MonoBehaviour {

    #region private

    private Animator m_anim;
    private GameObject m_model;

    private bool m_hastarget;
    private Player m_target;
    private bool m_hasreachedtarget;

    #endregion

    #region public

    public AIFollow m_aifollow;

    #endregion

    #region overrides

    // Use this for initialization
    private void Start () {
        m_aifollow.speed = 1f * GlobalManager.GetLevel.GlobalSpeed;
        LoadModel();
        LevelManager.OnSpeedChange += OnGlobalSpeedChange;
    }

    private void OnDisable() {
        LevelManager.OnSpeedChange -= OnGlobalSpeedChange;
    }

    private void OnGlobalSpeedChange(float speed){
        m_anim.speed = 2.5f * speed;
        m_aifollow.speed = 1f*speed;
    }

    // Update is called once per frame
    private void Update () {

        // Level pause also sets m_hasreachedtarget so the chase logic below is skipped while
        // paused.
        if (GlobalManager.GetLevel.IsPaused && !IsPaused) {
            StopMoving();
            m_hasreachedtarget = true;
            IsPaused = true;
        } else if(!GlobalManager.GetLevel.IsPaused && IsPaused){
            StartMoving();
            // A thief already on his way out keeps leaving.
            m_hasreachedtarget = IsExiting;
            IsPaused = false;
        }

        if(!m_hasreachedtarget){
            if(!m_hastarget || m_target==null){
                // Any traveller can be picked; no busy-state check is made, unlike the other
                // visitors. One who has left by now is replaced by another.
                m_target = GlobalManager.GetLevel.Players.GetRandomPlayer();
                if(m_target!=null){
                    m_hastarget = true;
                }
            }

            // The target position is re-read every frame, so the thief follows a moving traveller.
            if(m_hastarget && m_target!=null){
                SetTarget(m_target.transform.position);
                if(Vector3.Distance(transform.position,m_target.transform.position)<1f){
                    Steal();
                }
            }
        }
    }

    #endregion

    private bool IsMoving{ get; set; }

    private bool IsExiting { get; set; }

    private bool IsPaused { get; set; }

    public bool CarriesLuggage { get; set; }

    private void Steal(){
        // The button is enabled before the steal so the player can send police straight away.
        GlobalManager.GetLevel.LevelMenu.SetCopButtonActive();    
        m_hasreachedtarget = true;
        CarriesLuggage = true;
        m_target.Steal();
        ExitBuilding();
    }

    private void LoadModel() {
        GameObject model = (GameObject)Instantiate(Resources.Load("Prefabs/Models/thief"));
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
        IsMoving = true;
        m_anim.speed = 2.5F * GlobalManager.GetLevel.GlobalSpeed;
        m_anim.SetFloat("speed",1.1f);
        m_aifollow.Resume();
    }

    private void StopMoving(){
        IsMoving = false;
        m_anim.speed = 1F * GlobalManager.GetLevel.GlobalSpeed;
        m_anim.SetFloat("speed",0);
        m_aifollow.Stop();
    }

    public void ExitBuilding(){
        IsExiting = true;
        m_model.transform.localRotation = Quaternion.Euler(Vector3.zero);
        SetTarget(GlobalManager.GetLevel.LevelExit);
    }

    /// <summary>
    /// Ends the police event in the menu before the thief object is removed; a thief who got away
    /// with the luggage ends his event here, a caught one's was ended by the cop.
    /// </summary>
    public void Exit(){
        GlobalManager.GetLevel.LevelMenu.CopEnded();
        if(CarriesLuggage){
            GlobalManager.GetLevel.Events.SetEventFinished();
        }
        Destroy(gameObject);
    }

    public void Catch(){
        // Returns the luggage only if a traveller was robbed.
        if(m_target!=null){
            m_target.GiveStealingBack();
        }
        CarriesLuggage = false;
        StopMoving();
    }

}
