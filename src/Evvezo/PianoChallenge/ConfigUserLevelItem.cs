namespace Evvezo.PianoChallenge
{
	public class ConfigUserLevelItem
	{
		public int Level;
		// Exp needed to reach this level, and from it to the next (0 at the last level).
		public int EXPInTotal;
		public int ExpNeedtoNextLevel;
		public int RewardRuby;
		// "Instrument" or "Theme" with its id, or none.
		public string RewardItemType;
		public string RewardItemID;
	}
}
