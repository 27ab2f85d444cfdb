/*
 * Steers a clown that collects eligible travellers one at a time into the Polonaise component on
 * the same object. Start links that component back to the clown and subscribes to the speed and
 * joker events. Update follows the level pause, draws random Players and, within one unit of an
 * eligible one, adds them to the dance line. ReachedNumber, called from outside, sends the clown
 * to the exit and starts a 100-second countdown that reopens the search. The joker event frees
 * every dancer and sends the clown out for good.
 */
using UnityEngine;
using System.Collections.Generic;

public class Clown : MonoBehaviour {

    const float m_waitconst = 60;

    #region private

    private Polonaise m_polonaise;
    private Animator m_anim;
    private GameObject m_model;
    private Player m_target = null;
    private bool m_hastarget = false;
    private bool m_hasreachedtarget = false;
    /// <summary>
    /// Players already added to the dance. Nothing here clears it, so each player joins at most
    /// once per clown.
    /// </summary>
    private List<Player> m_talkedplayers;
    private float m_wait;
    private bool m_waiting;
    private Vector3 m_starting;
    private bool m_talking;
    private int m_talkedto = 3;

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
        m_polonaise = GetComponent<Polonaise>();
        m_polonaise.Clown = this;
        m_aifollow.speed = 1f * GlobalManager.GetLevel.GlobalSpeed;
        m_hastarget = false;
        m_talkedplayers = new List<Player>();
        m_starting = transform.position;
        LoadModel();
        LevelManager.OnSpeedChange += OnGlobalSpeedChange;
        PlayerManager.OnJokerEventStarted += OnJokerEvent;
    }

    /// <summary>
    /// The clown leaves for good: m_hasreachedtarget blocks the search logic, and the wait that
    /// would clear it is dropped.
    /// </summary>
    private void OnJokerEvent() {
        // With the level running, the next Update sees IsPaused and runs UnPause, which clears it
        // and calls StartMoving again toward the exit.
        IsPaused = true;
        m_hasreachedtarget = true;
        m_waiting = false;
        EndPolonaise();
        ExitBuilding();
    }

    private void OnDisable() {
        LevelManager.OnSpeedChange -= OnGlobalSpeedChange;
        PlayerManager.OnJokerEventStarted -= OnJokerEvent;
    }

    private void OnGlobalSpeedChange(float speed){
        m_anim.speed = 2.5F * speed;
        m_aifollow.speed = 1f*speed;
    }

    // Update is called once per frame
    private void Update () {

        if (GlobalManager.GetLevel.IsPaused && !IsPaused) {
            Pause();
        }

        if(!GlobalManager.GetLevel.IsPaused && IsPaused) {
            UnPause();
        }

        //Go to a random player that is standing in the level hall
        if(!m_hasreachedtarget && !IsPaused){
            
            // If the draw fails, the clown heads for the exit, but m_hastarget stays false. It
            // draws again next frame and turns back as soon as someone qualifies.
            if(!m_hastarget){
                m_target = SearchRandom();    
                if(m_target!=null && IsEligibleForPickup()){
                    m_hastarget = true;
                }else{
                    ExitBuilding();
                }
            }    
            
            // The && keeps IsEligibleForPickup, which dereferences m_target, from running after a
            // failed draw left m_target null. After AddPolonaise the added player fails this test
            // through m_talkedplayers, so the following frame draws someone new.
            if(m_hastarget && IsEligibleForPickup()){
                SetTarget(m_target.transform.position);
                if(Vector3.Distance(transform.position,m_target.transform.position)<1f){
                    AddPolonaise(m_target);
                }
            }else{
                m_hastarget = false;
            }
        }

        // Counts down only while unpaused. When the wait ends, the flags are cleared and the clown
        // walks back in from the exit to pick the next player.
        if(m_waiting && !IsPaused){
            if(m_wait<=0){
                m_waiting = false;
                m_hasreachedtarget = false;
                m_target = null;
                m_hastarget = false;
            }
            m_wait -= Time.deltaTime;
        }
    }

    #endregion

    public void ReachedNumber(){
        m_hasreachedtarget = true;
        m_waiting = true;
        // Example: at 100, with m_wait decreasing only on unpaused frames, about 100 seconds of
        // play pass before the search reopens.
        m_wait=100;
        ExitBuilding();
    }

    private bool IsEligibleForPickup(){
        // Needs a non-null m_target. The player must have reached the entry and taken waiting, and
        // must not be busy, have a cart, be dancing, be leaving, or have been added before.
        return !m_talkedplayers.Contains(m_target) && m_target.HasReachedEntry && !m_target.IsPreOccupying && !m_target.IsUsingInfo && !m_target.IsUsingToilet && !m_target.IsInteracting && !m_target.HasCart && !m_target.IsDancing && !m_target.IsLeaving && !m_target.DutyLeaving && m_target.HasTakenWaiting;
    }

    private void Pause(){
        IsPaused = true;
        StopMoving();
    }
    private void UnPause() {
        IsPaused = false;
        if (!m_talking) {
            StartMoving();
        }
    }

    private void LoadModel() {
        GameObject model = (GameObject)Instantiate(Resources.Load("Prefabs/Models/clown"));
        model.transform.parent = transform;
        model.transform.localPosition = new Vector3(0f,-1.9f,0f);
        m_anim = model.GetComponent<Animator>();
        m_anim.speed = 2.5F * GlobalManager.GetLevel.GlobalSpeed;
        m_model = model;
        StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_CLOWN,5f));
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

    private Player SearchRandom(){
        return GlobalManager.GetLevel.Players.GetRandomPlayer();
    }

    public void ExitBuilding(){
        m_model.transform.localRotation = Quaternion.Euler(Vector3.zero);
        SetTarget(GlobalManager.GetLevel.LevelExit);
    }

    public void EndPolonaise(){
        m_polonaise.FreeAllPlayers();
    }

    private void AddPolonaise(Player p){
        m_polonaise.AddDancer(p);
        m_talkedplayers.Add(p);
        // The new dancer is also unselected in the player manager.
        GlobalManager.GetLevel.Players.UnselectPlayer(p);
    }
}
