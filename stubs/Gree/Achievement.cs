// Stand-in for the GREE SDK's Achievement (not rebuilt): loading answers the achievements a test
// registered; reported progress is recorded and answers success.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace Gree
{
	public class Achievement : IAchievement
	{
		// Host hooks: the ids LoadAchievements answers, and each ReportProgress as (id, percent).
		public static List<string> RegisteredIds = new List<string>();
		public static List<(string id, double percent)> ReportedProgress = new List<(string id, double percent)>();

		public string id { get; set; }
		public double percentCompleted { get; set; }

		public void ReportProgress(Action<bool> callback)
		{
			ReportedProgress.Add((id, percentCompleted));
			if (callback != null) callback(true);
		}

		// startIndex counts from 1, so (1, n) answers the first n.
		public static void LoadAchievements(int startIndex, int count, Action<IAchievement[]> callback)
		{
			IAchievement[] answer = RegisteredIds.Skip(Math.Max(0, startIndex - 1)).Take(count)
				.Select(i => (IAchievement)new Achievement { id = i }).ToArray();
			if (callback != null) callback(answer);
		}
	}
}
