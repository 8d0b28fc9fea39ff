namespace Evvezo.PianoChallenge
{
	/// <summary>
	/// Gates the start of a song. Nothing in this game spends a life, so a song can always start;
	/// a purchase or an unlock marks the next play as free.
	/// </summary>
	public class LivesManager : Singleton<LivesManager>
	{
		private bool nextPlayFree;

		public bool CanPlaySong()
		{
			return true;
		}

		public void SuggestRechargeLives()
		{
			SingletonMono<SceneManager>.Instance.OpenPopup(ProjectConstants.Scenes.IAP, null);
		}

		public void SetNextPlayFree()
		{
			nextPlayFree = true;
		}
	}
}
