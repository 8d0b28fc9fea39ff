using System;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
	// A song of a popup list: its name and its tries; a tap selects it.
	public class SongItemViewLite : MonoBehaviour
	{
		[SerializeField] private UILabel lbName;
		[SerializeField] private UILabel lbPlayTimes;

		private SongDataModel song;

		public event Action<SongDataModel> OnSongSelected;

		public void SetSong(SongDataModel song, int playTimes)
		{
			this.song = song;
			lbName.text = song.name;
			lbPlayTimes.text = "x" + playTimes;
			lbPlayTimes.gameObject.SetActive(playTimes > 0);
		}

		public void OnClick()
		{
			if (OnSongSelected != null)
			{
				OnSongSelected(song);
			}
		}
	}
}
