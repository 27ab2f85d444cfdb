/*
 * Wraps Game Center. The authentication callbacks record whether a player is signed in, along with
 * their id and alias, and score and achievement posts are sent only while that flag is set.
 */
using UnityEngine;

public class GCManager : MonoBehaviour
{
	private bool m_gamecentersupported;
	private string m_playername = string.Empty;
	private string m_playerid = string.Empty;
	
	
    void Start()
    {   	
    }
	
	void Update()
	{
	}
	
	void OnPlayerAuthenticated()
	{		
		m_gamecentersupported = true;
		m_playerid = GameCenterBinding.playerIdentifier();
		m_playername =  GameCenterBinding.playerAlias();
	}
	
	void OnPlayerLoggedOut()
	{
		// Logout and failure both clear the flag and the cached player data, so later posts are
		// skipped.
		m_gamecentersupported = false;
		m_playerid = string.Empty;
		m_playername = string.Empty;
	}
	void OnPlayerFailed(string reason)
	{
		m_gamecentersupported = false;
		m_playerid = string.Empty;
		m_playername = string.Empty;
	}
	
	public void ShowLeaderBoard()
	{
		// Opens the leaderboard over all time.
		GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
	}
	
	public void ShowAchievements()
	{
		GameCenterBinding.showAchievements();
	}
	
	
	public void PostScore(int score)
	{
		if (m_gamecentersupported)
		 	GameCenterBinding.reportScore(score, "BusyBags_global_highscore");
		
	}
	
	public void PostAchievement(string identifier, float percentage)
	{
		if (m_gamecentersupported)
			GameCenterBinding.reportAchievement(identifier, percentage);
	}
	
	public string PlayerName
	{
		get {return m_playername;}
	}
	public string PlayerId
	{
		get {return m_playerid;}
	}
	public bool GameCenterAvailable
	{
		get {return m_gamecentersupported;}
	}
}
