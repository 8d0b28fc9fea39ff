/*
 * Holds the level data of the current play session.
 */
namespace Evvezo.PianoChallenge
{
	public class SessionData
	{
		public LevelDataModel currentLevel;
	}
}
