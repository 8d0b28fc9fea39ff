using System;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
	/// <summary>
	/// Holds the settings, the song store and the level table read from Resources, and the song
	/// being played. Counts the days the player opens the game.
	/// </summary>
	public class GameManager : SingletonMono<GameManager>
	{
		public GameConfigs GameConfigs;
		public StoreDataModel StoreData;
		public ConfigUserLevel configUserLevel;
		public SessionData SessionData = new SessionData();

		private void Awake()
		{
			GameConfigs = Load<GameConfigs>("Configs/game_configs");
			configUserLevel = Load<ConfigUserLevel>("Configs/user_levels");
			StoreData = Load<StoreDataModel>("Configs/store_data");
			StoreData.listPremiumSongs = StoreData.listAllSongs.FindAll(s => s.pricePrimary != 0);
			StoreData.ListSongCharts = StoreData.charts.ConvertAll(id => SongManager.FindSong(id, StoreData.listAllSongs));
			CountLoginDay();
		}

		private static T Load<T>(string path)
		{
			return JsonConvert.DeserializeObject<T>(Resources.Load<TextAsset>(path).text);
		}

		private void CountLoginDay()
		{
			string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			if (!PlayerPrefs.HasKey("First_Time_Date"))
			{
				PlayerPrefs.SetString("First_Time_Date", today);
			}
			if (PlayerPrefs.GetString("LastLoginDate") != today)
			{
				PlayerPrefs.SetString("LastLoginDate", today);
				PlayerPrefs.SetInt("DayUserLogin", PlayerPrefs.GetInt("DayUserLogin", 0) + 1);
			}
		}

		// A bought song leaves the store: the purchase is kept with the profile.
		public void updateSongCanBuy()
		{
			SingletonMono<ProfileHelper>.Instance.SaveLocalUserData();
		}

		public void updateSongPlayed(string storeID)
		{
			PlayerPrefs.SetInt("SongPlayed_" + storeID, PlayerPrefs.GetInt("SongPlayed_" + storeID, 0) + 1);
		}
	}
}
