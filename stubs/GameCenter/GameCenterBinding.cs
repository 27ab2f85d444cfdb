// Stand-in for Prime31's GameCenterBinding (iOS Game Center, not rebuilt): records what it is asked;
// no player is signed in.
using System.Collections.Generic;

public class GameCenterBinding
{
	// Host hook: each request, written as "name(arguments)".
	public static List<string> Requests = new List<string>();

	public static string playerAlias() { return string.Empty; }
	public static string playerIdentifier() { return string.Empty; }
	public static void reportAchievement(string identifier, float percent) { Requests.Add("reportAchievement(" + identifier + ", " + percent.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")"); }
	public static void reportScore(long score, string leaderboardId) { Requests.Add("reportScore(" + score + ", " + leaderboardId + ")"); }
	public static void showAchievements() { Requests.Add("showAchievements()"); }
	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope) { Requests.Add("showLeaderboardWithTimeScope(" + timeScope + ")"); }
}
