/*
 * Tracks the current level's score, a running total kept across levels, and the level goal.
 * Initialize loads the saved total. AddScore raises both scores and updates the HUD, and Save
 * writes the total and posts it through GetGree. The goal comes from LoadLevelGoal and is counted
 * either by AddScore or by the impatient-person calls, depending on its type.
 */
using UnityEngine; 

public class LevelProgressManager : MonoBehaviour { 
	
	public struct Goal {
		public GoalType Type;
		public int ShouldNumber;
		public int HaveNumber;
	};
	
	public enum GoalType {
		PERSONS_IMPATIENT,
		MINIMUM_SCORE
	};
	
	private int m_score;
	private int m_totalscore;
	private Goal m_currentgoal;
		
	public void Initialize(){
		m_totalscore = GlobalManager.GetSavemanager.GetScore();
	}
	
	public void Save(){
		GlobalManager.GetSavemanager.SaveScore(m_totalscore);
		GlobalManager.GetGree.PostScore(m_totalscore);
	}
	
	public void AddScore(int score,bool animated){
		m_score += score;
		m_totalscore += score;
		GlobalManager.GetLevel.LevelMenu.SetScoreText(animated,m_score);
		
		// For score goals, HaveNumber adds up the points earned since the goal was loaded.
		if(m_currentgoal.Type == GoalType.MINIMUM_SCORE)
			m_currentgoal.HaveNumber += score;
	}
	
	public void ResetScore(){
		// Only the level score is reset; the running total is kept.
		m_score = 0;
		GlobalManager.GetLevel.LevelMenu.SetScoreText(false,m_score);
	}
	
	public void LoadLevelGoal(SaveManager.Level l){
		// Replacing the goal also sets HaveNumber back to 0.
		m_currentgoal = new Goal(){Type = (GoalType)l.goaltype,ShouldNumber = l.goalnumber};
	}
	
	/// <summary>
	/// An impatient goal passes while fewer than ShouldNumber persons are impatient. A score goal
	/// needs the level score strictly above ShouldNumber, so a score of 500 fails a goal of 500.
	/// Any other type fails.
	/// </summary>
	public bool GoalFulfilled(){
		bool ret;
		switch(m_currentgoal.Type){
		case GoalType.PERSONS_IMPATIENT:
			ret = CalculateImpatientPersons();
			break;
		case GoalType.MINIMUM_SCORE:
			ret = CalculateScore();
			break;
		default:
			ret = false;
			break;	
		}
		
		return ret;
	}
	
	public void AddImpatientPerson(){
		if(m_currentgoal.Type == GoalType.PERSONS_IMPATIENT)
			m_currentgoal.HaveNumber++;
	}
	
	public void RemoveImpatientPerson(){
		if(m_currentgoal.Type == GoalType.PERSONS_IMPATIENT)
			m_currentgoal.HaveNumber--;
	}
	
	private bool CalculateImpatientPersons(){
		return (m_currentgoal.ShouldNumber > m_currentgoal.HaveNumber);
	}
	
	private bool CalculateScore(){
		return (m_score > m_currentgoal.ShouldNumber);
	}
	
	
	
	public Goal CurrentGoal{
		get{
			return m_currentgoal;
		}
	}
	
	public int Score{
		get{
			return m_score;
		}
	}
	
} 
