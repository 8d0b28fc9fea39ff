using UnityEngine;

namespace Evvezo.PianoChallenge
{
	/// <summary>
	/// Hands out what a level gives: its rubies, and the instrument or theme that the level-up
	/// popups announce through Static.
	/// </summary>
	public class LevelUpProgress : Singleton<LevelUpProgress>
	{
		public void OnLevelUp(int level)
		{
			ConfigUserLevelItem item = SingletonMono<GameManager>.Instance.configUserLevel.GetConfigUserByLevel(level);
			SingletonMono<ProfileHelper>.Instance.CurrentDiamond += item.RewardRuby;
			if (!string.IsNullOrEmpty(item.RewardItemType))
			{
				Static.rewardLevelUp = true;
				Static.rewardType = item.RewardItemType;
				Static.itemRewardID = item.RewardItemID;
			}
		}

		// Keeps the diamonds spent on songs.
		public void OnSongPurchased(int price)
		{
			PlayerPrefs.SetInt("DiamondsSpentOnSongs", PlayerPrefs.GetInt("DiamondsSpentOnSongs", 0) + price);
		}
	}
}
