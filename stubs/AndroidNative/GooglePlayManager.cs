// Stands in for the Android Native plugin's Google Play Games achievements: calls are recorded in memory, as the service would keep them.
using System.Collections.Generic;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	// For tests: the achievements unlocked, in order, one entry a call.
	public static List<string> UnlockedAchievements = new List<string>();
	// For tests: the steps added to each incremental achievement.
	public static Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();
	// For tests: how many times the achievements were loaded.
	public static int AchievementLoads;

	public void UnlockAchievementById(string achievementId)
	{
		UnlockedAchievements.Add(achievementId);
	}

	public void IncrementAchievementById(string achievementId, int numsteps)
	{
		int steps;
		AchievementSteps.TryGetValue(achievementId, out steps);
		AchievementSteps[achievementId] = steps + numsteps;
	}

	public void LoadAchievements()
	{
		AchievementLoads++;
	}
}
