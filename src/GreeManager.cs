/*
 * Logs in to the Gree platform on Start. On success it caches the local user and the player's
 * achievements, so PostAchievement can unlock them by id. Scores are reported directly, and both
 * show methods open the dashboard with the build's application id.
 */
using UnityEngine;
using Gree;
using System.Collections;
using System.Collections.Generic;

public class GreeManager : MonoBehaviour
{
	
	private string m_applicationid;
	private User m_localUser;
	private List<Achievement> m_achievements = new List<Achievement>();
	
    public bool GreeAvailable
	{
		get;
		private set;
	}
	// Use this for initialization
	void Start ()
	{
		// Debug builds use a separate application id.
		if (Debug.isDebugBuild)
		{
			m_applicationid = "GREE_DEBUG_APP_ID";
		}
		else
		{
			m_applicationid = "GREE_RELEASE_APP_ID";	
		}
		Authorizer.Login (OnLoginSuccess, OnLoginFailed);
	}
	
	void OnLoginSuccess(User u)
	{
		m_localUser = Gree.Platform.GetLocalUser ();
		GreeAvailable = true;
		LoadAchievements();
	}
	
	private void LoadAchievements()
	{
		Achievement.LoadAchievements(1, 65535, (achievements) => {
			foreach (UnityEngine.SocialPlatforms.IAchievement achievement in achievements) {
				// Achievements arrive through this callback; until it runs the cache is empty and
				// PostAchievement finds nothing to unlock.
				m_achievements.Add((Achievement)achievement);
			}
		});
	}
	
	void OnLoginFailed(string message)
	{
		GreeAvailable = false;
	}

	public void PostAchievement(string id)
	{
		foreach(Achievement a in m_achievements)
		{
			if (a.id == id)
			{
				// Unlocking sets progress to 100 percent before reporting it.
				a.percentCompleted = 100; 			
				a.ReportProgress((success) => {
					LogHandler.debug("Unlock a Award = " + success);	
				});
			}
		}
	}
	public void PostScore(int score)
	{
		Score s = new Score("10001958", (long)score);
		s.ReportScore((success) => {
			LogHandler.debug("Score posted");	
		});
	}
	
	public void ShowScores()
	{
		var args = new System.Collections.Hashtable ();
		args.Add ("app_id", m_applicationid);
		args.Add ("KeyMode", "1");
		Dashboard.Launch (args);
	}
	
	public void ShowAchievements()
	{
		var args = new System.Collections.Hashtable ();
		args.Add ("app_id", m_applicationid);
		args.Add ("KeyMode", "1");
		Dashboard.Launch (args);
	}
}
