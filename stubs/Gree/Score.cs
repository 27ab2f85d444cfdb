// Stand-in for the GREE SDK's Score (not rebuilt): a reported score is recorded and answers success.
using System;
using System.Collections.Generic;

namespace Gree
{
	public class Score
	{
		// Host hook: each ReportScore as (leaderboard id, value).
		public static List<(string leaderboardID, long value)> ReportedScores = new List<(string leaderboardID, long value)>();

		readonly string m_leaderboardID;
		readonly long m_value;

		public Score(string leaderboardID, long value)
		{
			m_leaderboardID = leaderboardID;
			m_value = value;
		}

		public void ReportScore(Action<bool> callback)
		{
			ReportedScores.Add((m_leaderboardID, m_value));
			if (callback != null) callback(true);
		}
	}
}
