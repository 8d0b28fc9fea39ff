/*
 * Holds the song data of one level.
 */
namespace Evvezo.PianoChallenge
{
	public class LevelDataModel
	{
		public SongDataModel songData;
	}
}
