/*
 * Sends the game's events to Firebase Analytics: each public method sends one event with fixed
 * parameter names through Log, passing strings and ints as Parameter values. The class keeps no
 * state, so the order of calls does not matter to it.
 */
using Firebase.Analytics;

namespace Evvezo.Utils
{
	// Sends the game's events to Firebase Analytics.
	public class AnalyticsHelper : Singleton<AnalyticsHelper>
	{
		/// <summary>
		/// With params, events that carry no data, such as upload_analyzed, pass an empty parameter
		/// array.
		/// </summary>
		private static void Log(string name, params Parameter[] parameters)
		{
			FirebaseAnalytics.LogEvent(name, parameters);
		}

		public void LogDeviceInfo(int sampleRate) { Log("device_info", new Parameter("sample_rate", sampleRate)); }

		/// <summary>
		/// Unlike the other methods, the event name comes from the caller; the test name and its
		/// group go as parameters.
		/// </summary>
		public void LogABTest(string name, string group, string fireBaseEventName) { Log(fireBaseEventName, new Parameter("test", name), new Parameter("group", group)); }

		public void LogSinglePlayClicked(string place) { Log("single_play_clicked", new Parameter("place", place)); }

		/// <summary>
		/// The start and end events use the same source parameter name.
		/// </summary>
		public void LogPSSongStart(string source) { Log("ps_song_start", new Parameter("source", source)); }

		public void LogPSSongEnd(string source) { Log("ps_song_end", new Parameter("source", source)); }

		public void LogUploadAnalyzed() { Log("upload_analyzed"); }

		public void LogIapOpen(string place) { Log("iap_open", new Parameter("place", place)); }

		public void LogBuyPremiumSongClicked(string place) { Log("buy_premium_song_clicked", new Parameter("place", place)); }

		/// <summary>
		/// Carries both the song and the place the purchase came from.
		/// </summary>
		public void LogPremiumSongPurchased(string song, string place) { Log("premium_song_purchased", new Parameter("song", song), new Parameter("place", place)); }

		public void LogBuyInGameItem(string item, int quantity, int price)
		{
			// Quantity and price are sent as integer parameters.
			Log("buy_in_game_item", new Parameter("item", item), new Parameter("quantity", quantity), new Parameter("price", price));
		}

		public void LogRewardVideoButtonShown(string place, string item) { Log("reward_video_button_shown", new Parameter("place", place), new Parameter("item", item)); }

		public void LogRewardVideoButtonClicked(string place, string item) { Log("reward_video_button_clicked", new Parameter("place", place), new Parameter("item", item)); }

		/// <summary>
		/// One event name covers all online actions; the action parameter tells them apart.
		/// </summary>
		public void LogOnline(string action) { Log("online", new Parameter("action", action)); }

		public void LogDailyBattleCount(int count) { Log("daily_battle_count", new Parameter("count", count)); }

		public void LogBattleLobbyOpen(string source) { Log("battle_lobby_open", new Parameter("source", source)); }

		public void LogBattleDisconnected() { Log("battle_disconnected"); }

		public void LogCrossExitRequested() { Log("cross_exit_requested"); }

		public void LogCrossExitFail() { Log("cross_exit_fail"); }

		/// <summary>
		/// The show and click events identify the target by store ID, while the install event uses
		/// the package name.
		/// </summary>
		public void LogCrossExitShow(string storeID) { Log("cross_exit_show", new Parameter("store_id", storeID)); }

		public void LogCrossExitClick(string storeID) { Log("cross_exit_click", new Parameter("store_id", storeID)); }

		public void LogCrossExitInstall(string package) { Log("cross_exit_install", new Parameter("package", package)); }
	}
}
