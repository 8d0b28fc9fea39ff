/*
 * Tracks premium songs and runs the purchase, favourite and play flows through a lazily created
 * singleton. Songs unlocked for a limited number of tries are kept in a map from store ID to
 * remaining tries. That map is saved to PlayerPrefs as one space-separated string and read back
 * once, when the singleton is built. Unlocks come from reward videos in TryToBuy and from
 * OnLevelUp. Each finished premium play uses up a try or, with enough crowns, moves the song into
 * ProfileHelper's bought list, where bought and favourite songs are kept.
 */
using System;
using System.Collections.Generic;
using Evvezo.PianoChallenge;
using Evvezo.Utils;
using UnityEngine;

internal class SongManager
{
	private static SongManager instance = null;

	public static SongManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SongManager();
			}
			return instance;
		}
	}

	public int TotalPremiumTries
	{
		get
		{
			return totalPremiumTries;
		}
	}

	/// <summary>
	/// Saved tries are read before the instance is returned, so every member sees the loaded state.
	/// </summary>
	private SongManager()
	{
		Load();
	}

	public int PlayTimesRemaining(SongDataModel song)
	{
		int result;
		// Unknown songs give 0. Negative stored counts, which OnPremiumSongPlayed can produce by
		// decrementing past zero, are also reported as 0.
		if (unlockedPremiumSongs.TryGetValue(song.storeID, out result) && result >= 0)
		{
			return result;
		}
		return 0;
	}

	public bool TryToBuy(SongDataModel song, string place, Action onUnlocked = null)
	{
		// These analytics and user-property writes happen on every call, before the outcome is
		// known, including when the purchase does not go through.
		AnalyticsHelper.Instance.LogBuyPremiumSongClicked(place);
		FireBaseMessInit.Instance.SetPropertyWithSave("SongPurchased", 1, "PropertySongPurchased");
		FireBaseMessInit.Instance.SetPropertyWithSave("SongBuy", 1, "PropertySongPurchased2");
		// A negative price marks a song unlocked by reward video, and its magnitude is the try
		// count: -3 grants 3 tries once the video callback runs. The method returns false at once,
		// because the unlock happens later in that callback.
		if (song.pricePrimary < 0)
		{
			AnalyticsHelper.Instance.LogRewardVideoButtonClicked(place, song.storeID);
			AdHelper.Instance.ShowRewardVideo(RewardType.Custom, delegate
			{
				UnlockPremiumSong(song, -song.pricePrimary);
				LivesManager.Instance.SetNextPlayFree();
				Helpers.Callback(onUnlocked);
			}, null);
			return false;
		}
		int pricePrimary = song.pricePrimary;
		// With enough diamonds the song is added to the bought list permanently and the price is
		// deducted. Otherwise the IAP popup opens and false is returned.
		if (ProfileHelper.Instance.CurrentDiamond >= pricePrimary)
		{
			ProfileHelper.Instance.ListBoughtSongs.Add(song.storeID);
			ProfileHelper.Instance.CurrentDiamond -= pricePrimary;
			AnalyticsHelper.Instance.LogBuyInGameItem("Song" + song.storeID, 1, song.pricePrimary);
			AchievementHelper.Instance.LogAchievement("numSongPlayed", 1);
			LevelUpProgress.Instance.OnSongPurchased(pricePrimary);
			AnalyticsHelper.Instance.LogPremiumSongPurchased(song.name, place);
			GameManager.Instance.updateSongCanBuy();
			LivesManager.Instance.SetNextPlayFree();
			Helpers.Callback(onUnlocked);
			return true;
		}
		AnalyticsHelper.Instance.LogIapOpen("To Buy Song");
		SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.IAP, null);
		return false;
	}

	public void SetFavorite(SongDataModel song, bool value)
	{
		// The profile is saved only when the list actually changes, so repeating a call with the
		// same value does nothing.
		if (value)
		{
			if (!ProfileHelper.Instance.ListFavoriteSongs.Contains(song.storeID))
			{
				ProfileHelper.Instance.ListFavoriteSongs.Add(song.storeID);
				ProfileHelper.Instance.SaveLocalUserData();
			}
		}
		else if (ProfileHelper.Instance.ListFavoriteSongs.Contains(song.storeID))
		{
			ProfileHelper.Instance.ListFavoriteSongs.Remove(song.storeID);
			ProfileHelper.Instance.SaveLocalUserData();
		}
	}

	public void TryToPlay(SongDataModel song, string place, string param = null)
	{
		// Lives are checked first. LoadingSong then blocks re-entry: it is set here before the
		// scene opens, and while it stays true later calls return early.
		if (!LivesManager.Instance.CanPlaySong())
		{
			LivesManager.Instance.SuggestRechargeLives();
			return;
		}
		if (LoadingSong)
		{
			return;
		}
		LoadingSong = true;
		// An existing level is kept only when it already holds this song. Otherwise a fresh
		// LevelDataModel replaces it.
		if (GameManager.Instance.SessionData.currentLevel == null || GameManager.Instance.SessionData.currentLevel.songData != song)
		{
			LevelDataModel levelDataModel = new LevelDataModel();
			levelDataModel.songData = song;
			GameManager.Instance.SessionData.currentLevel = levelDataModel;
		}
		GameManager.Instance.updateSongPlayed(song.storeID);
		AnalyticsHelper.Instance.LogSinglePlayClicked(place);
		// These Static flags are set only for vibraphone or harmonica songs and for positive theme
		// IDs. This method never resets them.
		if (song.instrument == ProjectConstants.Instruments.Vibraphone.ToString() || song.instrument == ProjectConstants.Instruments.Harmonica.ToString())
		{
			Static.playWithInstrument = true;
			Static.idInstrument = song.instrument;
		}
		if (song.theme > 0)
		{
			Static.playWithTheme = true;
			Static.idTheme = song.theme;
		}
		SceneManager.Instance.OpenScene(ProjectConstants.Scenes.MainGame, param, false);
	}

	/// <summary>
	/// Linear scan of the profile's bought list. A null list counts as not bought.
	/// </summary>
	public static bool IsBought(string songId)
	{
		if (ProfileHelper.Instance.ListBoughtSongs == null)
		{
			return false;
		}
		for (int i = 0; i < ProfileHelper.Instance.ListBoughtSongs.Count; i++)
		{
			if (ProfileHelper.Instance.ListBoughtSongs[i].CompareTo(songId) == 0)
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsBought(SongDataModel song)
	{
		return song != null && IsBought(song.storeID);
	}

	public bool IsFavorite(SongDataModel song)
	{
		if (ProfileHelper.Instance.ListFavoriteSongs == null)
		{
			return false;
		}
		for (int i = 0; i < ProfileHelper.Instance.ListFavoriteSongs.Count; i++)
		{
			if (ProfileHelper.Instance.ListFavoriteSongs[i].CompareTo(song.storeID) == 0)
			{
				return true;
			}
		}
		return false;
	}

	public SongDataModel OnLevelUp(int level)
	{
		// Level 2 maps to the first premium song. With nLevelUpPremiumSongs at 3, levels 2, 3 and
		// 4 unlock list entries 0, 1 and 2. Level 5 gives index 3, which is past the last index of
		// 2, so it returns null.
		int premiumIndex = level - 2;
		int lastPremiumIndex = GameManager.Instance.GameConfigs.nLevelUpPremiumSongs - 1;
		List<SongDataModel> listPremiumSongs = GameManager.Instance.StoreData.listPremiumSongs;
		if (premiumIndex < 0 || premiumIndex > lastPremiumIndex || listPremiumSongs == null || premiumIndex >= listPremiumSongs.Count)
		{
			return null;
		}
		SongDataModel premiumSong = listPremiumSongs[premiumIndex];
		UnlockPremiumSong(premiumSong, GameManager.Instance.GameConfigs.nLevelUpPremiumTries);
		return premiumSong;
	}

	public void OnPremiumSongPlayed(SongDataModel song, int crowns)
	{
		int tries;
		// Only songs present in the tries map are affected. Reaching crownsToUnlockPremium buys
		// the song and drops its entry; otherwise one try is used. Save runs either way.
		if (unlockedPremiumSongs.TryGetValue(song.storeID, out tries))
		{
			totalPremiumTries--;
			if (crowns >= GameManager.Instance.GameConfigs.crownsToUnlockPremium)
			{
				ProfileHelper.Instance.ListBoughtSongs.Add(song.storeID);
				unlockedPremiumSongs.Remove(song.storeID);
			}
			else
			{
				unlockedPremiumSongs[song.storeID] = tries - 1;
			}
		}
		Save();
	}

	public static SongDataModel FindSong(string songId, List<SongDataModel> list)
	{
		foreach (SongDataModel song in list)
		{
			if (song.storeID == songId)
			{
				return song;
			}
		}
		return null;
	}

	/// <summary>
	/// The new tries are added to any count the song already has, and the running total grows by
	/// the same amount. The next interstitial trigger is then skipped and the map is saved.
	/// </summary>
	private void UnlockPremiumSong(SongDataModel song, int nTries)
	{
		if (unlockedPremiumSongs == null)
		{
			unlockedPremiumSongs = new Dictionary<string, int>();
		}
		int tries;
		if (unlockedPremiumSongs.TryGetValue(song.storeID, out tries))
		{
			unlockedPremiumSongs[song.storeID] = tries + nTries;
		}
		else
		{
			unlockedPremiumSongs.Add(song.storeID, nTries);
		}
		totalPremiumTries += nTries;
		AdHelper.Instance.SkipNextInterstitialTrigger();
		Save();
	}

	private void Save()
	{
		if (unlockedPremiumSongs != null)
		{
			// Each entry is written as the storeID, then the count, each followed by a space, e.g.
			// "a 3 b 1 ". totalPremiumTries is not stored; Load rebuilds it as the sum of the
			// counts.
			string status = string.Empty;
			foreach (string songId in unlockedPremiumSongs.Keys)
			{
				status = status + songId + " " + unlockedPremiumSongs[songId] + " ";
			}
			PlayerPrefs.SetString(UNLOCKED_PREMIUM_SONG_STATUS, status);
		}
	}

	private void Load()
	{
		totalPremiumTries = 0;
		// Splitting "a 3 b 1 " gives five parts, the last one empty. The loop needs two parts per
		// pair, so i runs 0 and 1 and stops at 2, since 5 < 6. A missing key reads as an empty
		// string, which gives one empty part and no entries.
		string[] parts = PlayerPrefs.GetString(UNLOCKED_PREMIUM_SONG_STATUS).Split(' ');
		unlockedPremiumSongs = new Dictionary<string, int>();
		for (int i = 0; parts.Length >= i * 2 + 2; i++)
		{
			string songId = parts[i * 2];
			int tries = int.Parse(parts[i * 2 + 1]);
			totalPremiumTries += tries;
			unlockedPremiumSongs.Add(songId, tries);
		}
	}

	/// <summary>
	/// Public, so code outside this class can read or reset it. While it is true, TryToPlay returns
	/// early.
	/// </summary>
	public bool LoadingSong;

	private const string UNLOCKED_PREMIUM_SONG_STATUS = "Unlocked Premium Song Status";

	private Dictionary<string, int> unlockedPremiumSongs;

	private int totalPremiumTries;
}
