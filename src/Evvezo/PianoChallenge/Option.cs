/*
 * Stores the HD graphics toggle in PlayerPrefs as 1 or 0, defaults to off, and saves on every set.
 */
namespace Evvezo.PianoChallenge {
	public class Option {
		public bool HDGraphicOn {
			get {
				return UnityEngine.PlayerPrefs.GetInt ("HDGraphicOn", 0) == 1;
			}
			set {
				UnityEngine.PlayerPrefs.SetInt ("HDGraphicOn", value ? 1 : 0);
				UnityEngine.PlayerPrefs.Save ();
			}
		}
	}
}
