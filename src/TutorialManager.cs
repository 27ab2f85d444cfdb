/*
 * Tracks which tutorial types the player has seen, shows an unseen one by pausing the level and
 * opening it in the level menu, and lets the player browse the seen ones. Seen flags persist in
 * PlayerPrefs under the lowercase enum name, with 1 meaning seen. m_hasseen holds the browse
 * order: types already seen are added in enum order at Start, and new ones are appended as they
 * are shown. m_hasseenindex is the cursor that Previous, Next and ShowLastTutorial move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour {

    #region private

    private Dictionary<TutorialType, bool> m_tutorials;
    private List<TutorialType> m_hasseen = new List<TutorialType>();
    private int m_hasseenindex;

    #endregion

    #region public



    #endregion

    #region properties

    public bool IsShowing { get; set; }

    public TutorialType CurrentType { get; private set; }

    #endregion

    #region overrides

    // Use this for initialization
    private void Start () {
        m_tutorials = new Dictionary<TutorialType, bool>();
        foreach(TutorialType t in System.Enum.GetValues(typeof(TutorialType))){
            // Example: TUT_AMEX reads the key tut_amex. A missing key gives 0, so every type
            // starts unseen on first play.
            m_tutorials.Add(t,PlayerPrefs.GetInt(t.ToString().ToLower(),0)==1);
        }

        foreach(KeyValuePair<TutorialType,bool> kvp in m_tutorials){
            if(kvp.Value){
                m_hasseen.Add(kvp.Key);
            }
        }

        m_hasseenindex = m_hasseen.Count - 1;
    }

    #endregion

    #region public methods

    /// <summary>
    /// Clamped at 0, and it assumes m_hasseen has at least one entry; NextTutorial clamps at the
    /// last entry the same way.
    /// </summary>
    public void PreviousTutorial(){
        m_hasseenindex--;
        if(m_hasseenindex < 0){
            m_hasseenindex = 0;
        }
        GoToTutorial(m_hasseen[m_hasseenindex]);    
    }

    public void NextTutorial(){
        m_hasseenindex++;
        if(m_hasseenindex > m_hasseen.Count - 1){
            m_hasseenindex = m_hasseen.Count - 1;
        }
        GoToTutorial(m_hasseen[m_hasseenindex]);
    }

    public bool IsLastTutorial(){
        return (m_hasseenindex == m_hasseen.Count - 1);
    }

    /// <summary>
    /// With three or more seen, index 0 counts as first. With two or fewer, only an index below 0
    /// does, which happens when nothing was seen at Start.
    /// </summary>
    public bool IsFirstTutorial(){
        if(m_hasseen.Count>2){
            return(m_hasseenindex<=0);
        }else{
            return(m_hasseenindex<0);
        }
    }

    public void ShowLastTutorial(){
        m_hasseenindex = m_hasseen.Count - 1;
        ShowTutorial(m_hasseen[m_hasseenindex],true);
    }

    public void ShowTutorial(TutorialType t){
        ShowTutorial(t, false);
    }

    public void ShowTutorial(TutorialType t,bool overrideshown){
        if(!m_tutorials[t] || overrideshown){
            // A request made while another tutorial shows or the level is paused is dropped, not
            // queued, and the type stays unseen.
            if(!IsShowing && !GlobalManager.GetLevel.IsPaused){
                IsShowing = true;
                CurrentType = t;
                GlobalManager.GetLevel.Pause();
                GlobalManager.GetLevel.LevelMenu.ShowTutorial(t);
                m_tutorials[t]=true;
                // Replays through overrideshown are not appended, so browsing adds no duplicates
                // to the history.
                if(!overrideshown){
                    m_hasseen.Add(t);
                    m_hasseenindex = m_hasseen.Count - 1;
                }
                PlayerPrefs.SetInt(t.ToString().ToLower(),1);
            }
        }
    }

    public void GoToTutorial(TutorialType t){
        GlobalManager.GetLevel.LevelMenu.ShowTutorial(t);
    }

    public IEnumerator ShowTutorialAfterSeconds( TutorialType t, float seconds){
        yield return new WaitForSeconds(seconds);
        ShowTutorial(t);
    }

    public bool GetTutorialStatus(TutorialType t){
        // Every enum value is added in Start, so any defined type has an entry once Start has run.
        return m_tutorials[t];
    }

    #endregion

}
