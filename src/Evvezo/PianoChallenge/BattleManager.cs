using System;
using UnityEngine;
using Evvezo.Utils;

namespace Evvezo.PianoChallenge
{
	public class BattleManager
	{
		const string DAILY_BATTLE_EVENT_KEY = "Daily Battle Event";
		const string DAILY_BATTLE_REWARD = "DailyBattleReward";
		public string friendRoomCode, sceneName = string.Empty, stepName = string.Empty;
		public bool goingToBattle = false;
		DateTime lastBattleDate = new DateTime(1970, 1, 1);
		int lastDailyBattles = 0;
		int lastDailyFriendBattles = 0;
		bool dailyBattleRewardClaimed = false;
		public DateTime firstDate = new DateTime(1970, 1, 1);

		private static BattleManager instance;
		
		bool playingWithFriends = false;
		int dailyEventSent = 1;

		private BattleManager()
		{
			Reload();
		}
		
		public static BattleManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new BattleManager();
				}
				
				return instance;
			}
		}
		
		public void Reload()
		{
			LoadDailyReward();
			dailyEventSent = PlayerPrefs.GetInt(DAILY_BATTLE_EVENT_KEY);
		}

		void SaveDailyReward()
		{
			string json = lastBattleDate.ToString("yyyy-MM-dd") + "_" + lastDailyBattles + "_" + dailyBattleRewardClaimed + "_" + lastDailyFriendBattles;
			PlayerPrefs.SetString(DAILY_BATTLE_REWARD, json);
		}

		void LoadDailyReward()
		{
			string json = PlayerPrefs.GetString(DAILY_BATTLE_REWARD);
			if (string.IsNullOrEmpty(json))
			{
				lastBattleDate = DateTime.Today;
				lastDailyBattles = 0;
				dailyBattleRewardClaimed = false;
			}
			else
			{
				string[] rewardDatas = json.Split('_');
				lastBattleDate = DateTime.Parse(rewardDatas[0]);
				lastDailyBattles = int.Parse(rewardDatas[1]);
				dailyBattleRewardClaimed = bool.Parse(rewardDatas[2]);
				lastDailyFriendBattles = (rewardDatas.Length < 4) ? 0 : int.Parse(rewardDatas[3]);
				if (DateTime.Today.Year != lastBattleDate.Year || DateTime.Today.DayOfYear != lastBattleDate.DayOfYear)
				{
					lastDailyFriendBattles = 0;
					lastDailyBattles = 0;
					dailyBattleRewardClaimed = false;
				}
			}

			json = PlayerPrefs.GetString("First_Time_Date");
			if (!string.IsNullOrEmpty(json))
			{
				firstDate = DateTime.Parse(json);
			}
		}

		bool PlayedBattleToday
		{
			get
			{
				return DateTime.Today.Year == lastBattleDate.Year && DateTime.Today.DayOfYear == lastBattleDate.DayOfYear;
			}
		}

		public int TodayBattles
		{
			get
			{
				return lastDailyBattles + lastDailyFriendBattles;
			}
		}
		
		public bool DailyRewardClaimed
		{
			get
			{
				return dailyBattleRewardClaimed;
			}
		}

		public bool DailyRewardClaimable
		{
			get
			{
				return PlayedBattleToday && TodayBattles >= SingletonMono<GameManager>.Instance.GameConfigs.dailyBattlesForReward;
			}
		}

		public void ClaimDailyReward()
		{
			if (DailyRewardClaimable && !DailyRewardClaimed)
			{
				SingletonMono<ProfileHelper>.Instance.CurrentDiamond += SingletonMono<GameManager>.Instance.GameConfigs.dailyBattleRewardAmount;
				dailyBattleRewardClaimed = true;
				SaveDailyReward();
			}
		}

		public void OnBattlePlayed()
		{
			if (PlayedBattleToday)
			{
				if (playingWithFriends)
				{
					lastDailyFriendBattles += 1;
				}
				else
				{
					lastDailyBattles += 1;
				}
				if (TodayBattles == 5 && dailyEventSent == 0)
				{
					dailyEventSent = 1;
					AnalyticsHelper.Instance.LogDailyBattleCount(TodayBattles);
					PlayerPrefs.SetInt(DAILY_BATTLE_EVENT_KEY, 1);
				}
			}
			else
			{
				dailyEventSent = 0;
				PlayerPrefs.SetInt(DAILY_BATTLE_EVENT_KEY, 0);
				lastBattleDate = DateTime.Today;
				lastDailyBattles = playingWithFriends ? 0 : 1;
				lastDailyFriendBattles = playingWithFriends ? 1 : 0;
				if (lastBattleDate.Year == firstDate.Year && lastBattleDate.DayOfYear == firstDate.DayOfYear)
				{
					AnalyticsHelper.Instance.LogOnline("MP Player Day 1");
				}
			}
			SaveDailyReward();
		}

		static bool CheckSufficientDiamonds()
		{
			if (ProfileHelper.Instance.CurrentDiamond < SingletonMono<GameManager>.Instance.GameConfigs.rubyForOnline)
			{
				AnalyticsHelper.Instance.LogRewardVideoButtonShown ("Lack Diamonds For Battle", "183");
				SingletonMono<SceneManager>.Instance.OpenPopup (ProjectConstants.Scenes.MessageDialog, new MessageBoxDataModel (
					Localization.Get ("183").Replace ("{0}", SingletonMono<GameManager>.Instance.GameConfigs.rubyForOnline.ToString ()),
					Localization.Get ("exit_online"),
					delegate {
						SingletonMono<SceneManager>.Instance.CloseScene ();
						SingletonMono<GroupHomeSceneManager>.Instance.OpenPanel (GroupHomeSceneType.BattleHome);
					},
					Localization.Get ("227"),
					delegate {
						SingletonMono<SceneManager>.Instance.CloseScene ();
						AnalyticsHelper.Instance.LogRewardVideoButtonClicked ("Lack Diamonds For Battle", "183");
						AdHelper.Instance.ShowRewardVideo (RewardType.Ruby, null, null);
					}
				));
				return false;

			}
			return true;
		}
		
		public void JoinBattle(object data = null)
		{
			playingWithFriends = false;
			friendRoomCode = null;
			goingToBattle = false;
			if (CheckSufficientDiamonds())
			{
				SingletonMono<SceneManager>.Instance.OpenScene (ProjectConstants.Scenes.JoinRoom, data, true);
			}
		}
		
		public void Replay()
		{
			goingToBattle = false;
			if (CheckSufficientDiamonds())
			{
				AnalyticsHelper.Instance.LogBattleLobbyOpen("Replay");

				if (PlayingWithFriends)
				{
					SingletonMono<SceneManager>.Instance.OpenScene(ProjectConstants.Scenes.BattleLobbyFriends, friendRoomCode, true);
				}
				else
				{
					SingletonMono<SceneManager>.Instance.OpenScene(ProjectConstants.Scenes.JoinRoom, null, true);
				}
			}
		}

		public void BattleWithFriends()
		{
			if (CheckSufficientDiamonds())
			{
				SingletonMono<SceneManager>.Instance.OpenPopup(ProjectConstants.Scenes.MessageInviteFriends, new MessageBoxDataModel(
					Localization.Get("316"),
					Localization.Get("317"),
					delegate {
						SingletonMono<SceneManager>.Instance.CloseScene();
						CreateFriendsLobby();
					},
					Localization.Get("318"),
					delegate {
						SingletonMono<SceneManager>.Instance.CloseScene();
						JoinFriendLobby();
					}
				));
			}
		}
		
		public void CreateFriendsLobby()
		{
			goingToBattle = false;
			playingWithFriends = true;
			AnalyticsHelper.Instance.LogBattleLobbyOpen("create_room");
			SingletonMono<SceneManager>.Instance.OpenScene (ProjectConstants.Scenes.BattleLobbyFriends, null, true);
		}
		
		public void JoinFriendLobby()
		{
			SingletonMono<SceneManager>.Instance.OpenPopup(ProjectConstants.Scenes.MessageDialogInputPin, new DialogInputDataModel( 
				Localization.Get ("316"),
				Localization.Get ("pu_rewardloadfailed_btn_ok"),
				delegate (string roomCode){
					if (roomCode.Length > 0)
					{
						SingletonMono<SceneManager>.Instance.CloseScene();
						goingToBattle = false;
						playingWithFriends = true;
						AnalyticsHelper.Instance.LogBattleLobbyOpen("join_room");
						SingletonMono<SceneManager>.Instance.OpenScene (ProjectConstants.Scenes.BattleLobbyFriends, roomCode, true);
					}
				},
				Localization.Get ("320"),
				delegate {
					SingletonMono<SceneManager>.Instance.CloseScene();
				}
			));
		}
	
		public string GenerateUserName()
		{
			string playerName = PlayerPrefs.GetString("name_online", string.Empty);
			if (playerName == string.Empty)
			{
				playerName = UnityEngine.Random.Range(100000, 999999).ToString();
				PlayerPrefs.SetString("name_online", playerName);
				PlayerPrefs.Save();
			}
			return playerName;
		}

		public void GetUserInfo(ref string user_id, ref string user_name)
		{
			user_name = GenerateUserName();
			user_id = "UserId_" + user_name;
		}

		public void HandleError(int result_code = -102)
		{
			AnalyticsHelper.Instance.LogOnline("MP OnConnectionError");
			string stbMessage = string.Empty;
			Debug.Log("result_code " + result_code);
			if (result_code == -130)
			{
				Debug.Log("need update");
				stbMessage = Localization.Get("233");
			}
			else if (result_code == -102)
			{
				Debug.Log("not_found");
				stbMessage = Localization.Get("232");
			}
			else if (result_code == -110)
			{
				Debug.Log("room full");
				stbMessage = Localization.Get("232");
			}
			else
			{
				stbMessage = Localization.Get("187");
			}

			SingletonMono<SceneManager>.Instance.OpenPopup (
				ProjectConstants.Scenes.MessageInviteFriends,
				new MessageBoxDataModel (
					stbMessage,
					delegate {
						SingletonMono<SceneManager>.Instance.OpenScene(ProjectConstants.Scenes.HomeUI, GroupHomeSceneType.BattleHome, false);
						if (result_code == -130)
						{
							string url = "https://itunes.apple.com/app/id0000000000";
#if UNITY_EDITOR
							url = "https://play.google.com/store/apps/details?id=com.example.pianogame";
#elif UNITY_ANDROID
							url = "https://play.google.com/store/apps/details?id=com.example.pianogame";
#endif
							Application.OpenURL(url);
						}
					})
			);
		}

		public void OnDisconnected ()
		{
			AnalyticsHelper.Instance.LogBattleDisconnected();
			SingletonMono<SceneManager>.Instance.OpenPopup(ProjectConstants.Scenes.MessageDialog, new MessageBoxDataModel(
				Localization.Get("188"),
				delegate {
					SingletonMono<SceneManager>.Instance.OpenScene(ProjectConstants.Scenes.HomeUI, GroupHomeSceneType.BattleHome, false);
				}));
		}

		public void Leave()
		{
            if (SingletonMono<AvNetworkManager>.Instance.IsConnecting)
            {
                if (SingletonMono<AvNetworkManager>.Instance.IsEnableProtobug())
                {
                    SingletonMono<ProtobufServerManager>.Instance.DisconnectToServer();
                }
                else
                    AvNetworkManager.Instance.Client().MakeDisconnect();
            }
        }

        public int CalculateVictoryReward()
		{
			int winCount = 0;
			for (int i = 0; i < AvNetworkManager.Instance.Room.list_player_view.Count; i++)
			{
				if (AvNetworkManager.Instance.Room.list_player_view[i].game_status != 0)
				{
					winCount++;
				}
			}

			return Mathf.RoundToInt(SingletonMono<GameManager>.Instance.GameConfigs.pecentRewardOnline * SingletonMono<GameManager>.Instance.GameConfigs.rubyForOnline * winCount);
		}

		public bool PlayingWithFriends { get { return playingWithFriends; } }
	}
}
