/*
 * The user level table; entries are looked up by their Level value, first match winning.
 */
using System.Collections.Generic;

namespace Evvezo.PianoChallenge
{
	public class ConfigUserLevel
	{
		public List<ConfigUserLevelItem> levels;

		// Null past the last level.
		public ConfigUserLevelItem GetConfigUserByLevel(int level)
		{
			return levels.Find(l => l.Level == level);
		}
	}
}
