using System;

namespace Evvezo.PianoChallenge
{
	/// <summary>
	/// One entry of the global ranking.
	/// </summary>
	[Serializable]
	public class GlobalRankingModel
	{
		public string user_name;
		public int score;
	}
}
