/*
 * Loads the local profile from PlayerPrefs in Awake and writes all of it back in
 * SaveLocalUserData, which runs on every CurrentDiamond set, on pause and on quit. The song lists
 * are stored as one comma-joined string each, and the user level is derived from totalExp using
 * GameManager's level table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
	/// <summary>
	/// The local player's profile, kept in PlayerPrefs: diamonds, exp, battle record, bought and
	/// favourite songs. Diamonds are saved as they change; the rest by SaveLocalUserData.
	/// </summary>
	public class ProfileHelper : SingletonMono<ProfileHelper>
	{
		private float currentDiamond;
		private int totalExp;

		public List<string> ListBoughtSongs;
		public List<string> ListFavoriteSongs;

		public int Wins { get; private set; }
		public int Loses { get; private set; }
		public int BattleRating { get; private set; }

		public float CurrentDiamond
		{
			get { return currentDiamond; }
			set
			{
				currentDiamond = value;
				// Each assignment writes the whole profile and flushes PlayerPrefs, not only the
				// diamonds.
				SaveLocalUserData();
			}
		}

		private void Awake()
		{
			currentDiamond = PlayerPrefs.GetFloat("Profile_Diamond", 0);
			totalExp = PlayerPrefs.GetInt("Profile_TotalExp", 0);
			Wins = PlayerPrefs.GetInt("Profile_Wins", 0);
			Loses = PlayerPrefs.GetInt("Profile_Loses", 0);
			BattleRating = PlayerPrefs.GetInt("Profile_BattleRating", 0);
			ListBoughtSongs = LoadList("Profile_BoughtSongs");
			ListFavoriteSongs = LoadList("Profile_FavoriteSongs");
		}

		private static List<string> LoadList(string key)
		{
			string text = PlayerPrefs.GetString(key);
			// A missing key reads as empty text, which gives an empty list rather than a list
			// holding one empty entry; "a,b" loads as two entries.
			return text.Length == 0 ? new List<string>() : new List<string>(text.Split(','));
		}

		public void SaveLocalUserData()
		{
			PlayerPrefs.SetFloat("Profile_Diamond", currentDiamond);
			PlayerPrefs.SetInt("Profile_TotalExp", totalExp);
			PlayerPrefs.SetInt("Profile_Wins", Wins);
			PlayerPrefs.SetInt("Profile_Loses", Loses);
			PlayerPrefs.SetInt("Profile_BattleRating", BattleRating);
			PlayerPrefs.SetString("Profile_BoughtSongs", string.Join(",", ListBoughtSongs));
			PlayerPrefs.SetString("Profile_FavoriteSongs", string.Join(",", ListFavoriteSongs));
			PlayerPrefs.Save();
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				SaveLocalUserData();
			}
		}

		private void OnApplicationQuit()
		{
			SaveLocalUserData();
		}

		public int GetUserTotalExp()
		{
			return totalExp;
		}

		// The highest level of the table whose total exp has been reached.
		public int GetUserLevel()
		{
			// Starting at 1 means exp below every threshold still gives level 1, and the table
			// need not be sorted because the largest qualifying Level wins: thresholds 0, 100, 300
			// for levels 1, 2, 3 with 150 exp give 2.
			int level = 1;
			foreach (ConfigUserLevelItem item in SingletonMono<GameManager>.Instance.configUserLevel.levels)
			{
				if (totalExp >= item.EXPInTotal && item.Level > level)
				{
					level = item.Level;
				}
			}
			return level;
		}
	}
}
