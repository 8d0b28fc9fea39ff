namespace Evvezo.PianoChallenge
{
	public class SongDataModel
	{
		public string storeID;
		public string name;
		// 0: free; above 0: diamonds to buy it; below 0: tries granted by a reward video.
		public int pricePrimary;
		// "Vibraphone" or "Harmonica" plays the song with that instrument.
		public string instrument;
		// Above 0: the background theme the song is played with.
		public int theme;
		// The user level that unlocks the song (0: not unlocked by a level).
		public int unlockLevel;
	}
}
