/*
 * Plays violin music while credits from passing players last, each credit buying 20 seconds; while
 * it plays, the level's patience factor is 0.9 instead of 1.
 */
using UnityEngine;

public class Violonist : MonoBehaviour {

	const float m_playconst=20;
	
	private int m_credits;
	private bool m_musicstarted;
	private float m_play=m_playconst;
	
	void Start () {
		m_credits=0;
		
		StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_VIOLONIST_EFFECT,10));
	}
	
	void Update () {
		if(m_credits>0) {
			if(!m_musicstarted) {
				GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.VIOLIN);
				animation.Play();
				
				GlobalManager.GetLevel.GlobalPatienceFactor=0.9f;
				
				m_musicstarted=true;
			}
			// When the countdown runs out it restarts at 20 and a credit is spent; e.g. two
			// credits give about 40 seconds before the music, animation and factor are reset.
			if(m_play<=0) {
				m_play=m_playconst;
				m_credits--;
				if(m_credits==0) {
					GlobalManager.GetSoundManager.StopMusic();
					animation.Stop();
					
					GlobalManager.GetLevel.GlobalPatienceFactor=1f;
					
					m_musicstarted=false;
				}
			}
			m_play-=Time.deltaTime;
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		if(collider.tag=="Player"||collider.tag=="SelectedPlayer")
		{	
			// Only a player who wants to give credit, has not given any yet and is not leaving
			// adds one.
			if(collider.GetComponent<Player>()!=null&&!collider.GetComponent<Player>().HasGivenCredit&&!collider.GetComponent<Player>().IsLeaving&&!collider.GetComponent<Player>().DutyLeaving&& collider.GetComponent<Player>().WantsToGiveCredit) {
				m_credits++;
				collider.GetComponent<Player>().GiveCredit();
				GlobalManager.Achievements.AddViolin();
				
				GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_VIOLONIST_EFFECT);
			}
		}
	}
	
	public bool IsPlaying {
		get{
			return m_musicstarted;	
		}	
	}
	
}
