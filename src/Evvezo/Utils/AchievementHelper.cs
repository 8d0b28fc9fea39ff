using UnityEngine;

namespace Evvezo.Utils
{
	// Adds up the player's progress on each achievement.
	public class AchievementHelper : Singleton<AchievementHelper>
	{
		public void LogAchievement(string name, int value)
		{
			PlayerPrefs.SetInt("Achievement_" + name, PlayerPrefs.GetInt("Achievement_" + name, 0) + value);
		}
	}
}
