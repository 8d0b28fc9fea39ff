/*
 * Exercises the store, song, level-up, gift, update-prompt, A/B test and login code through its
 * public calls. Each fact checks diamonds, saved PlayerPrefs, open scenes, UI label text and
 * recorded Firebase analytics. Every fact begins with Fresh, which resets the host and empties the
 * recorded analytics events and user properties, so no fact sees another's state. Small helpers
 * build song item views around a store song, register popup prefabs under the Scenes resource path
 * and fetch the controller of the topmost open scene. Several facts call Host.Restart and read
 * values again to check what is kept across a restart.
 */
using System;
using System.Collections.Generic;
using Evvezo.PianoChallenge;
using Evvezo.Utils;
using Evvezo.Utils.MessageBus;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using Services;
using UnityEngine;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// Resets the host and empties the recorded events and user properties, so later Contains and
	/// Empty checks see only this fact's entries, then returns the profile singleton as it stands
	/// after the reset.
	/// </summary>
	static ProfileHelper Fresh()
	{
		Host.Reset();
		FirebaseAnalytics.Events.Clear();
		FirebaseAnalytics.UserProperties.Clear();
		return ProfileHelper.Instance;
	}

	/// <summary>
	/// Looks a song up by store id in the full song list; FindSong gives null for an unknown id, as
	/// PremiumTriesFavouritesAndPurchasesSurviveRestart checks.
	/// </summary>
	static SongDataModel Song(string id) { return SongManager.FindSong(id, GameManager.Instance.StoreData.listAllSongs); }

	/// <summary>
	/// Builds a GameObject named after the song and gives it a SongItemView bound to that song's
	/// model, so the view and its model already exist when T is added.
	/// </summary>
	static T Item<T>(string song) where T : Component
	{
		var go = new GameObject(song);
		go.AddComponent<SongItemView>().Model = Song(song);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Registers a prefab carrying controller T under "Scenes/" plus the scene's enum name; the
	/// later OpenPopup calls for that scene depend on it.
	/// </summary>
	static void Prefab<T>(ProjectConstants.Scenes scene) where T : SSController
	{
		Resources.Register("Scenes/" + scene, Host.CreatePrefab(scene.ToString(), typeof(T)));
	}

	/// <summary>
	/// Takes the last entry of OpenScenes as the topmost scene; the cast throws if that scene's
	/// controller is not a T.
	/// </summary>
	static T Top<T>() where T : SSController { return (T)SceneManager.Instance.OpenScenes[SceneManager.Instance.OpenScenes.Count - 1].controller; }

	[Fact]
	public void BuyPremiumSong()
	{
		var profile = Fresh();
		// With 200 diamonds in, buying s09 leaves 50, so its price is 150 (200 - 150 = 50); the
		// item's play button then shows and a purchase event names the song and the place.
		profile.CurrentDiamond = 200;
		var home = Item<SongItemViewHome>("s09");
		home.OnTryToBuySong();
		Assert.True(SongManager.IsBought("s09"));
		Assert.Equal(50f, profile.CurrentDiamond);
		Assert.True(Host.Get<GameObject>(home.GetComponent<SongItemView>(), "btnPlay").activeSelf);
		Assert.Contains("premium_song_purchased song=Clair de Lune place=SongList Premium", FirebaseAnalytics.Events);

		// A negative price: a reward video grants 3 tries, and the song starts.
		Item<SongItemViewHome>("s11").OnTryToBuySong();
		Assert.Equal(3, SongManager.Instance.PlayTimesRemaining(Song("s11")));
		Assert.Equal(ProjectConstants.Scenes.MainGame, SceneManager.Instance.CurrentScene);

		// Too few diamonds: the IAP popup, nothing spent.
		Assert.False(SongManager.Instance.TryToBuy(Song("s10"), "test"));
		Assert.Equal(ProjectConstants.Scenes.IAP, SceneManager.Instance.CurrentScene);
		Assert.Equal(50f, profile.CurrentDiamond);
		Assert.False(SongManager.IsBought("s10"));
	}

	[Fact]
	public void PlaySongSetsLevelInstrumentThemeAndOpensGame()
	{
		Fresh();
		// Playing s06 opens MainGame with s06 as the current level and turns on instrument play
		// with Vibraphone; LoadingSong is false again once the call returns.
		Item<SongItemViewHome>("s06").OnTryToPlay();
		Assert.Equal(ProjectConstants.Scenes.MainGame, SceneManager.Instance.CurrentScene);
		Assert.Same(Song("s06"), GameManager.Instance.SessionData.currentLevel.songData);
		Assert.True(Static.playWithInstrument);
		Assert.Equal("Vibraphone", Static.idInstrument);
		Assert.False(SongManager.Instance.LoadingSong);

		var home = Item<SongItemViewHome>("s08");
		home.idTheme = 2;
		// The item's idTheme of 2 ends up both in Static.idTheme and in the saved background
		// index, and the play of s08 is counted once in PlayerPrefs.
		home.PlaySongWithTheme();
		Assert.Same(Song("s08"), GameManager.Instance.SessionData.currentLevel.songData);
		Assert.True(Static.playWithTheme);
		Assert.Equal(2, Static.idTheme);
		Assert.Equal(2, PlayerPrefs.GetInt("indexBackGroundGamePlay"));
		Assert.Equal(1, PlayerPrefs.GetInt("SongPlayed_s08"));
	}

	[Fact]
	public void PremiumTriesFavouritesAndPurchasesSurviveRestart()
	{
		Fresh();
		var songs = SongManager.Instance;
		// OnLevelUp returns the premium song a level unlocks and null for level 5; s09 starts with
		// 2 tries and the total over premium songs is 4.
		Assert.Same(Song("s09"), songs.OnLevelUp(2));
		Assert.Same(Song("s10"), songs.OnLevelUp(3));
		Assert.Null(songs.OnLevelUp(5));
		Assert.Equal(2, songs.PlayTimesRemaining(Song("s09")));
		Assert.Equal(4, songs.TotalPremiumTries);

		// One play of s09 costs one try; playing s10 with 3 leaves it 0 tries and marks it bought.
		songs.OnPremiumSongPlayed(Song("s09"), 1);
		Assert.Equal(1, songs.PlayTimesRemaining(Song("s09")));
		songs.OnPremiumSongPlayed(Song("s10"), 3);
		Assert.True(SongManager.IsBought(Song("s10")));
		Assert.Equal(0, songs.PlayTimesRemaining(Song("s10")));

		songs.SetFavorite(Song("s01"), true);
		Assert.True(songs.IsFavorite(Song("s01")));
		Assert.Null(SongManager.FindSong("nope", GameManager.Instance.StoreData.listAllSongs));

		// The total drops from 4 to 1 (s09's 1 plus s10's 0), and after the restart that count,
		// s09's tries, the favourite and the purchase are all read back.
		Host.Restart();
		Assert.Equal(1, SongManager.Instance.PlayTimesRemaining(Song("s09")));
		Assert.Equal(1, SongManager.Instance.TotalPremiumTries);
		Assert.True(SongManager.Instance.IsFavorite(Song("s01")));
		Assert.True(SongManager.IsBought("s10"));
	}

	[Fact]
	public void ChartListShowsChartDateAndSongs()
	{
		Fresh();
		var go = new GameObject("charts");
		// The object is inactive while ChartListView is added and its five item views are filled
		// in. Unity runs a new component's Awake and OnEnable only on SetActive(true), so the view
		// fills its labels after the items exist.
		go.SetActive(false);
		var charts = go.AddComponent<ChartListView>();
		for (int i = 0; i < 5; i++)
		{
			charts.listSongItemViews.Add(new GameObject("item" + i).AddComponent<SongItemView>());
		}
		go.SetActive(true);
		Assert.Equal("Week of 3 March", Host.Get<UILabel>(charts, "lbChartDate").text);
		// The five slots get five songs in chart order, and the first slot shows its song's name.
		Assert.Equal(new[] { "s02", "s05", "s09", "s01", "s07" }, charts.listSongItemViews.ConvertAll(v => v.Model.storeID));
		Assert.Equal("Canon in D", Host.Get<UILabel>(charts.listSongItemViews[0], "lbName").text);
	}

	[Fact]
	public void LevelUpPopupsRewardAndChainToMusicUnlock()
	{
		var profile = Fresh();
		Prefab<PopUpLevelUpScene>(ProjectConstants.Scenes.LevelUpPopUp);
		Prefab<LevelUpRewardPopUp>(ProjectConstants.Scenes.LevelUpRewardPopUp);
		Prefab<PopUpMusicUnlock>(ProjectConstants.Scenes.PopupMusicUnlock);
		// totalExp is set by field name through Host.Set before the level 6 popup opens.
		Host.Set(profile, "totalExp", 1500);

		// The popup takes its level from the list passed as data. Opening level 6 adds 30
		// diamonds, shows the level, an "x1" unlock with one grid child and the instrument object,
		// sets the Level user property and raises rewardLevelUp.
		SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.LevelUpPopUp, new List<int> { 6 });
		var levelUp = Top<PopUpLevelUpScene>();
		Assert.Equal("+30", Host.Get<UILabel>(levelUp, "lblRuby").text);
		Assert.Equal(30f, profile.CurrentDiamond);
		Assert.Equal("6", Host.Get<UILabel>(levelUp, "lblLevel").text);
		Assert.Equal("x1", Host.Get<UILabel>(levelUp, "lblLevelUnlock").text);
		Assert.Equal(1, Host.Get<Transform>(levelUp, "grid").childCount);
		Assert.True(Host.Get<GameObject>(levelUp, "objInstrument").activeSelf);
		Assert.Equal("6", FirebaseAnalytics.UserProperties["Level"]);
		Assert.True(Static.rewardLevelUp);

		// Closing chains the popups: the level popup leads to the instrument reward popup, which
		// clears rewardLevelUp, and that leads to the music unlock popup, whose first item starts
		// s06.
		levelUp.ClosePopUpLevel();
		var reward = Top<LevelUpRewardPopUp>();
		Assert.Equal("New instrument!", Host.Get<UILabel>(reward, "lbTitle").text);
		Assert.Equal("Vibraphone", Host.Get<UILabel>(reward, "lbInstrumentName").text);
		Assert.NotNull(Host.Get<UI2DSprite>(reward, "sprInstrument").sprite2D);
		Assert.False(Static.rewardLevelUp);

		reward.ClosePopUpLevelUpReward();
		var unlock = Top<PopUpMusicUnlock>();
		Assert.Equal(ProjectConstants.Scenes.PopupMusicUnlock, SceneManager.Instance.CurrentScene);
		var item = Host.Get<Transform>(unlock, "grid").GetChild(0).GetComponent<SongItemViewLite>();
		Assert.Equal("Swan Lake", Host.Get<UILabel>(item, "lbName").text);
		item.OnClick();
		Assert.Equal(ProjectConstants.Scenes.MainGame, SceneManager.Instance.CurrentScene);
		Assert.Same(Song("s06"), GameManager.Instance.SessionData.currentLevel.songData);

		// A level that unlocks no song: closing closes the popup alone.
		Host.Set(profile, "totalExp", 2100);
		// Level 7 at 2100 exp unlocks no song, so MainGame, left current by the chain above, stays
		// current.
		SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.LevelUpPopUp, new List<int> { 7 });
		Top<PopUpLevelUpScene>().ClosePopUpLevel();
		Assert.Equal(ProjectConstants.Scenes.MainGame, SceneManager.Instance.CurrentScene);
	}

	[Fact]
	public void ThemeRewardShowsTheThemesPicture()
	{
		Fresh();
		Prefab<LevelUpRewardPopUp>(ProjectConstants.Scenes.LevelUpRewardPopUp);
		// Level 21 is raised on LevelUpProgress before the reward popup opens with an empty song
		// list; the popup then shows the theme title and sprite and sets showStyles to Theme.
		LevelUpProgress.Instance.OnLevelUp(21);
		SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.LevelUpRewardPopUp, new List<SongDataModel>());
		var reward = Top<LevelUpRewardPopUp>();
		Assert.Equal("New theme unlocked!", Host.Get<UILabel>(reward, "lbTitle").text);
		Assert.NotNull(Host.Get<UI2DSprite>(reward, "sprTheme").sprite2D);
		Assert.Equal("Theme", Static.showStyles);
	}

	[Fact]
	public void LevelBarFollowsExpAndMessages()
	{
		var profile = Fresh();
		// At 250 exp the bar shows level 2 with 0.75 progress, compared to 3 decimal places.
		Host.Set(profile, "totalExp", 250);
		var bar = new GameObject("bar").AddComponent<LevelBarInMenu>();
		Assert.Equal("2", Host.Get<UILabel>(bar, "lblLevel").text);
		Assert.Equal(0.75f, Host.Get<UISlider>(bar, "lvProgress").value, 3);

		Host.Set(profile, "totalExp", 400);
		// The bar is read again after a UserPlayRecordChanged message and shows level 3 for 400
		// exp.
		MessageBus.Annouce(new Message(MessageBusType.UserPlayRecordChanged));
		Assert.Equal("3", Host.Get<UILabel>(bar, "lblLevel").text);

		Host.Set(profile, "totalExp", 450);
		// OnPlusExp carries the 50 gained; a second of frames later the bar has fired PlayAnim and
		// shows 0.5 progress at 450 exp.
		MessageBus.Annouce(new Message(MessageBusType.OnPlusExp, 50));
		Host.Run(1);
		Assert.Contains("PlayAnim", Host.Get<Animator>(bar, "animPlusExp").triggers);
		Assert.Equal(0.5f, Host.Get<UISlider>(bar, "lvProgress").value, 3);
	}

	[Fact]
	public void GiftBoxesGiveDiamondsAndLastAsksForNewBest()
	{
		var profile = Fresh();
		// Two gifts to open. A UISprite is added before GiftManager, and TweenAlpha goes on the
		// gift box and diamond objects it holds.
		Static.numberOfGift = 2;
		var go = new GameObject("gift");
		go.AddComponent<UISprite>();
		var gift = go.AddComponent<GiftManager>();
		Host.Get<GameObject>(gift, "giftBox").AddComponent<TweenAlpha>();
		Host.Get<GameObject>(gift, "GiftDiamond").AddComponent<TweenAlpha>();
		gift.resultScene.isNewBest = true;

		// The first open adds 10 to 30 diamonds and the counter label drops to 1; a second click
		// right away adds nothing.
		gift.OpenGiftOnClick();
		float first = profile.CurrentDiamond;
		Assert.InRange(first, 10, 30);
		Assert.Equal("1", Host.Get<UILabel>(gift, "txtNumGift").text);
		gift.OpenGiftOnClick();
		Assert.Equal(first, profile.CurrentDiamond);

		// After 3.5 s the second gift opens, adds another 10 to 30 and brings numberOfGift to 0. 5
		// s later the object is destroyed (Unity's == reports a destroyed object as null), and the
		// result scene shows new best and the whole diamond total.
		Host.Run(3.5f);
		gift.OpenGiftOnClick();
		Assert.InRange(profile.CurrentDiamond - first, 10, 30);
		Assert.Equal(0, Static.numberOfGift);
		Host.Run(5);
		Assert.True(go == null);
		Assert.True(Host.Get<GameObject>(gift.resultScene, "objNewBest").activeSelf);
		Assert.Equal("+" + profile.CurrentDiamond, Host.Get<UILabel>(gift.resultScene, "lbDiamondReward").text);
	}

	[Fact]
	public void UpdatePopupMandatoryContinueAndStore()
	{
		Fresh();
		// The "mandatory" prompt hides the continue button and shows the update instruction; OnSet
		// is given null here.
		GameManager.Instance.GameConfigs.updatePrompt = "mandatory";
		var popup = new GameObject("update").AddComponent<UpdatePopup>();
		popup.OnSet(null);
		Assert.False(Host.Get<GameObject>(popup, "continueButton").activeSelf);
		Assert.Equal("Please update the game to keep playing.", Host.Get<UILabel>(popup, "instruction").text);

		GameManager.Instance.GameConfigs.updatePrompt = "optional";
		bool continued = false;
		// A MessageDialog is opened first so Continue has a scene to close. Continue runs the
		// callback and leaves no current scene, and GotoStore opens exactly one URL.
		SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.MessageDialog, null);
		popup.OnSet((Action)(() => continued = true));
		Assert.True(Host.Get<GameObject>(popup, "continueButton").activeSelf);
		popup.Continue();
		Assert.True(continued);
		Assert.Null(SceneManager.Instance.CurrentScene);
		popup.GotoStore();
		Assert.Single(Application.openedUrls);
	}

	[Fact]
	public void ABTestGroupsAreKeptAndLoggedAndHDOptionKept()
	{
		Fresh();
		// Reading the group stores it under its PlayerPrefs key and logs an event naming group A
		// for 0 and B otherwise.
		int group = ABTestManager.Instance.NewDailyReward;
		Assert.Equal(group, PlayerPrefs.GetInt("AB Test - New Daily Reward"));
		Assert.Contains("AB_TestNewDaiLyReward test=AB Test - New Daily Reward group=" + (group == 0 ? "A" : "B"), FirebaseAnalytics.Events);
		// ABSoundfont is A with nothing fetched and follows a fetched ab_soundfont value; the
		// value is set back to null once checked.
		Assert.Equal("A", ABTestManager.Instance.ABSoundfont());
		FirebaseRemoteConfig.SetFetchedValue("ab_soundfont", "B");
		Assert.Equal("B", ABTestManager.Instance.ABSoundfont());
		FirebaseRemoteConfig.SetFetchedValue("ab_soundfont", null);

		// HDGraphicOn is set on one Option and read from a new one after the restart, so the
		// setting is stored rather than held on the instance.
		new Option().HDGraphicOn = true;
		Host.Restart();
		Assert.Equal(group, ABTestManager.Instance.NewDailyReward);
		Assert.True(new Option().HDGraphicOn);
	}

	[Fact]
	public void LevelTableStoreAndProfileRules()
	{
		var profile = Fresh();
		// Level 1 at no exp; 99999 exp caps at level 30, and level 30 needs 0 exp to the next
		// level.
		Assert.Equal(1, profile.GetUserLevel());
		Host.Set(profile, "totalExp", 99999);
		Assert.Equal(30, profile.GetUserLevel());
		var store = GameManager.Instance.StoreData;
		Assert.Equal(5, store.listPremiumSongs.Count);
		// The store holds five premium songs, and level 1 unlocks s01 and s02.
		Assert.Equal(new[] { "s01", "s02" }, store.GetSongDataModelByLevel(1).ConvertAll(s => s.storeID));
		Assert.Equal(0, GameManager.Instance.configUserLevel.GetConfigUserByLevel(30).ExpNeedtoNextLevel);

		// A Ruby reward video adds 10 diamonds, and the restart keeps them.
		AdHelper.Instance.ShowRewardVideo(RewardType.Ruby, null, null);
		Assert.Equal(10f, profile.CurrentDiamond);
		Host.Restart();
		Assert.Equal(10f, ProfileHelper.Instance.CurrentDiamond);
	}

	[Fact]
	public void LoginDaysAndFirstDateAreCounted()
	{
		Fresh();
		Assert.NotNull(GameManager.Instance);
		// The first launch counts one login day and stores today as the first date; a restart on
		// the same day keeps the count at 1.
		Assert.Equal(1, PlayerPrefs.GetInt("DayUserLogin"));
		Assert.Equal(DateTime.Today, DateTime.Parse(PlayerPrefs.GetString("First_Time_Date")));
		Host.Restart();
		Assert.NotNull(GameManager.Instance);
		Assert.Equal(1, PlayerPrefs.GetInt("DayUserLogin"));
		// Backdating LastLoginDate makes the next launch a new day, so the count becomes 2.
		PlayerPrefs.SetString("LastLoginDate", "2000-01-01");
		Host.Restart();
		Assert.NotNull(GameManager.Instance);
		Assert.Equal(2, PlayerPrefs.GetInt("DayUserLogin"));
	}

	[Fact]
	public void RemoteSettingsInstalledAppsAndUserProperties()
	{
		Fresh();
		// A fetched dayShowCrossExit is read back, and abBackGround is A with nothing fetched; the
		// fetched value is cleared after.
		FirebaseRemoteConfig.SetFetchedValue("dayShowCrossExit", 5);
		Assert.Equal(5, FireBaseMessInit.Instance.dayShowCrossExit);
		Assert.Equal("A", FireBaseMessInit.Instance.abBackGround);
		FirebaseRemoteConfig.SetFetchedValue("dayShowCrossExit", null);

		// CheckAppInstallation answers from InstalledApps.Packages, which is emptied again
		// afterwards.
		Assert.False(FireBaseMessInit.Instance.CheckAppInstallation("com.example.other"));
		InstalledApps.Packages.Add("com.example.other");
		Assert.True(FireBaseMessInit.Instance.CheckAppInstallation("com.example.other"));
		InstalledApps.Packages.Clear();

		// The same save key is used twice: after the list is cleared, the second call sets no user
		// property, so the list stays empty.
		FireBaseMessInit.Instance.SetPropertyWithSave("SongBuy", 1, "key");
		FirebaseAnalytics.UserProperties.Clear();
		FireBaseMessInit.Instance.SetPropertyWithSave("SongBuy", 1, "key");
		Assert.Empty(FirebaseAnalytics.UserProperties);
	}
}
