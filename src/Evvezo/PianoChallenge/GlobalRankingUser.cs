using System;
using System.Collections.Generic;

namespace Evvezo.PianoChallenge
{
	/// <summary>
	/// The global ranking: its entries, and where the player stands in it (from zero).
	/// </summary>
	[Serializable]
	public class GlobalRankingUser
	{
		public List<GlobalRankingModel> data;
		public int index_me;
	}
}
