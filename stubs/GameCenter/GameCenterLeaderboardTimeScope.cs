// Stand-in for Prime31's GameCenterLeaderboardTimeScope enum.
public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }
