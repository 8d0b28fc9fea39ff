/*
 * Game settings that GameManager reads from the Configs/game_configs JSON: battle and online
 * rewards, the update prompt and premium unlock limits.
 */
namespace Evvezo.PianoChallenge
{
	public class GameConfigs
	{
		public string chartDate;
		public int dailyBattlesForReward;
		public int dailyBattleRewardAmount;
		public int rubyForOnline;
		public float pecentRewardOnline;
		// "mandatory" or "optional".
		public string updatePrompt;
		public int nLevelUpPremiumSongs;
		public int nLevelUpPremiumTries;
		public int crownsToUnlockPremium;
	}
}
