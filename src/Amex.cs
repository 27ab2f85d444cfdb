/*
 * Steers a visitor that walks up to random travellers in the hall, talks to each one, and leaves
 * for a while after three talks. Update follows the level's pause state and picks a random Player
 * that is neither busy nor talked to before. It follows that Player through AIFollow and, within
 * one unit, starts TalkTo, which hands itself to the Player and spawns dollars until the Player
 * calls EndTalk. After the third EndTalk, Amex walks to the level exit, and the Update countdown
 * reopens the search after m_waitconst seconds. Animator and walking speeds follow the global
 * speed through the OnSpeedChange event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Amex : MonoBehaviour {

    /// <summary>
    /// Seconds to wait after the third talk; m_wait is counted down by Time.deltaTime in Update.
    /// </summary>
    const float m_waitconst = 60;

    #region private

    private Animator m_anim;
    private GameObject m_model;
    private Player m_target;
    private bool m_hastarget;
    private bool m_hasreachedtarget;
    /// <summary>
    /// Players already talked to. Nothing here clears it, so each player is approached at most once
    /// per Amex.
    /// </summary>
    private List<Player> m_talkedplayers;
    private float m_wait;
    private bool m_waiting;
    private Vector3 m_starting;
    private bool m_talking;
    /// <summary>
    /// Talks left before Amex heads out; EndTalk counts it 3, 2, 1 down to 0 and then resets it to
    /// 3.
    /// </summary>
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
        m_aifollow.speed = 1f * GlobalManager.GetLevel.GlobalSpeed;
        m_hastarget = false;
        m_talkedplayers = new List<Player>();
        m_starting = transform.position;
        LoadModel();
        LevelManager.OnSpeedChange += OnGlobalSpeedChange;
    }

    private void OnDisable() {
        LevelManager.OnSpeedChange -= OnGlobalSpeedChange;
    }

    private void OnGlobalSpeedChange(float speed) {
        m_anim.speed = 2.5F * speed;
        m_aifollow.speed = 1f * speed;
    }


    private void Update () {

        // IsPaused mirrors the level's pause flag, so Pause and UnPause run once per change rather
        // than every frame.
        if (GlobalManager.GetLevel.IsPaused && !IsPaused) {
            Pause();
        }

        if (!GlobalManager.GetLevel.IsPaused && IsPaused) {
            UnPause();
        }

        //Go to a random player that is standing in the level hall
        if(!m_hasreachedtarget && !IsPaused){

            if(!m_hastarget){
                m_target = SearchRandom(); 
                // A pick that was talked to before or is busy is rejected. m_hastarget stays
                // false, the else branch below stops Amex, and the next frame draws again.
                if(m_target!=null && !m_talkedplayers.Contains(m_target) && m_target.HasReachedEntry && !m_target.IsPreOccupying && !m_target.IsUsingToilet && !m_target.IsInteracting && !m_target.IsUsingInfo && !m_target.IsLeaving && !m_target.DutyLeaving){
                    m_hastarget = true;
                }
            }    

            // A target that becomes busy on the way is dropped here, and Amex stands still until a
            // new pick passes the check above.
            if(m_hastarget && m_target!=null && !m_target.IsPreOccupying && !m_target.IsUsingToilet && !m_target.IsInteracting && !m_target.IsUsingInfo && !m_target.IsLeaving && !m_target.DutyLeaving){
                SetTarget(m_target.transform.position);
                if(Vector3.Distance(transform.position,m_target.transform.position)<1f){
                    // TalkTo sets m_hasreachedtarget before its first yield, so this block is
                    // skipped from the next frame on and the coroutine starts only once.
                    StartCoroutine(TalkTo());
                }
            }else{
                m_hastarget = false;
                StopMoving();
            }
        }

        // Counts down only while the game runs.
        if(m_waiting && !IsPaused){
            // The check comes before the decrement, so the search reopens on the frame after
            // m_wait reaches zero or below. m_hasreachedtarget, set in TalkTo, is what held the
            // search off.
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

    private void Pause() {
        Debug.Log("Pausing Amex");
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
        GameObject model = (GameObject)Instantiate(Resources.Load("Prefabs/Models/amex"));
        model.transform.parent = transform;
        model.transform.localPosition = new Vector3(0f,-1.9f,0f);
        m_anim = model.GetComponent<Animator>();
        m_anim.speed = 2.5F * GlobalManager.GetLevel.GlobalSpeed;
        m_model = model;
        StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_AMEX,10f));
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
    //Callback
    public void ExitBuilding(){
        m_model.transform.localRotation = Quaternion.Euler(Vector3.zero);
        SetTarget(GlobalManager.GetLevel.LevelExit);
    }
    //Callback from Player that triggers start moving again when ready
    public void EndTalk(){
        m_talking = false;
        m_talkedto--;
        // Example: the first two talks leave 2 and 1, so the search reopens at once; the third
        // leaves 0 and sends Amex to the exit for the wait.
        if(m_talkedto>0){
            m_hastarget = false;
            m_target = null;
            m_hasreachedtarget = false;
        }else{
            SetTarget(GlobalManager.GetLevel.LevelExit);
            m_talkedto = 3;
            m_waiting = true;
            m_wait = m_waitconst;  
        }
    }
    //Couroutine for the talk with the player
    public IEnumerator TalkTo(){
        StopMoving();
        m_talking = true;
        m_talkedplayers.Add(m_target);
        m_hasreachedtarget = true;
        // The walking speed, scaled by the global speed.
        m_aifollow.speed = 1f * GlobalManager.GetLevel.GlobalSpeed;
        m_target.TalkTo(this);
        // When EndTalk clears m_talking, this loop ends after the current one-second wait, so one
        // dollar spawns per second of talk.
        while(m_talking){
            GlobalManager.GetLevel.LevelMenu.SpawnDollar(transform.position,OverheadSpawn.MIXED);
            yield return new WaitForSeconds(1f);
        }
    }
}
