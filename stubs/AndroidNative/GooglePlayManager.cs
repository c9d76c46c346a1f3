// Stands in for the Android Native plugin's Google Play Games achievements: unlocks are recorded in memory, as the service would keep them.
using System.Collections.Generic;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	// For tests: the achievements unlocked, in order, one entry a call.
	public static List<string> UnlockedAchievements = new List<string>();

	public void UnlockAchievementById(string achievementId)
	{
		UnlockedAchievements.Add(achievementId);
	}

	public void IncrementAchievementById(string achievementId, int numsteps)
	{
	}

	public void LoadAchievements()
	{
	}
}
