/*
 * Drives the battle, networking, player-panel and ranking code against real loopback sockets and
 * saved preferences, then checks scenes, dialogs, logs and analytics events. Peer plays the server
 * side of one TCP connection and frames JSON as one object per line. Connect points the network
 * manager's settings at two such peers before it dials. Until polls a condition with a Host.Step
 * between tries, and fails the test if the condition never holds. Each test gets a fresh instance
 * whose constructor resets Host and the recorded events; the static constructor runs once,
 * earlier, and points HttpClient's default proxy at a port where nothing listens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Evvezo.PianoChallenge;
using Evvezo.server.protobuf.PC.Dataclass;
using Evvezo.Utils.MessageBus;
using Firebase.Analytics;
using Newtonsoft.Json.Linq;
using ProtoBuf;
using UnityEngine;
using Xunit;
using Scenes = Evvezo.PianoChallenge.ProjectConstants.Scenes;

public class BattleTests
{
	// Downloads go through a proxy on a closed loopback port, so they fail at once and never leave the machine.
	static BattleTests()
	{
		// Port 0 lets the system pick a free port. The port is read before Stop, and stopping
		// leaves nothing listening there, so a proxy connection is refused at once instead of
		// timing out.
		var closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
		closed.Stop();
	}

	public BattleTests()
	{
		// xUnit builds a new instance for every test, so this runs before each one. Clearing the
		// events keeps checks such as Contains on FirebaseAnalytics.Events limited to the current
		// test.
		Host.Reset();
		FirebaseAnalytics.Events.Clear();
	}

	// The server's part: one connection on a loopback port, one JSON object a line.
	sealed class Peer : IDisposable
	{
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		TcpClient client;
		public Peer() { listener.Start(); }
		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
		public Stream Stream
		{
			get
			{
				// The one client is accepted on first use, so this blocks until the game side has
				// dialed. The 5000 ms receive timeout makes a read with no data throw an
				// IOException instead of hanging the test.
				if (client == null) { client = listener.AcceptTcpClient(); client.ReceiveTimeout = 5000; }
				return client.GetStream();
			}
		}
		public JObject Read()
		{
			var line = new List<byte>();
			// Reads one byte at a time up to the newline and leaves the newline out, so the next
			// Read starts at the following object.
			for (int b; (b = Stream.ReadByte()) != '\n';) line.Add((byte)b);
			return JObject.Parse(System.Text.Encoding.UTF8.GetString(line.ToArray()));
		}
		/// <summary>
		/// The added newline is the frame end the client splits on. A string that already holds
		/// newlines, as in the notice test, sends several messages in one write.
		/// </summary>
		public void Write(string json) { byte[] b = System.Text.Encoding.UTF8.GetBytes(json + "\n"); Stream.Write(b, 0, b.Length); }
		/// <summary>
		/// Reads and discards data until Read returns 0, which happens only once the other side has
		/// closed. If it never closes, the receive timeout throws, so this never yields false.
		/// </summary>
		public bool Closed { get { var buf = new byte[256]; while (Stream.Read(buf, 0, buf.Length) > 0) { } return true; } }
		public void Dispose() { if (client != null) client.Close(); listener.Stop(); }
	}

	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 400 && !done(); i++) { Thread.Sleep(5); Host.Step(); }
		// Checked once more after the loop, so a condition that is still false after the last of
		// the 400 tries (about 2 s of sleeps) fails the test.
		Assert.True(done());
	}

	static AvNetworkManager Connect(Peer game, Peer chat)
	{
		var net = AvNetworkManager.Instance;
		(net.settings.gamePort, net.settings.chatPort) = (game.Port, chat.Port);
		net.Connect();
		return net;
	}

	/// <summary>
	/// game_status defaults to 1. user_id is "UserId_" plus the sid, the same shape the client
	/// builds from the local name.
	/// </summary>
	static ServerPlayerView Player(string sid, int score, int status = 1) { return new ServerPlayerView { sid = sid, user_id = "UserId_" + sid, user_name = sid, score = score, game_status = status }; }

	static void JoinRoom(params ServerPlayerView[] players)
	{
		new M_S_Join_Room_Status { room_id = "R", room = new RoomServerData { room_id = "R", list_player_view = players.ToList() } }.Process();
	}

	static T Top<T>() { return (T)SceneManager.Instance.CurrentData; }
	static MessageBoxDataModel Box { get { return Top<MessageBoxDataModel>(); } }

	[Fact]
	public void DailyBattleRewardIsPaidOnceADayAndKept()
	{
		var battle = BattleManager.Instance;
		// After only four battles the claim below pays nothing and leaves the diamonds at 0.
		for (int i = 0; i < 4; i++) battle.OnBattlePlayed();
		battle.ClaimDailyReward();
		Assert.Equal(0f, ProfileHelper.Instance.CurrentDiamond);
		battle.CreateFriendsLobby();
		battle.OnBattlePlayed();
		// The saved record joins today's date, a count, the claimed flag and a second count with
		// underscores. Four battles plus one from a friends lobby show as 4 and 1 here, while the
		// analytics count below is 5.
		Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd") + "_4_False_1", PlayerPrefs.GetString("DailyBattleReward"));
		Assert.Contains("daily_battle_count count=5", FirebaseAnalytics.Events);
		battle.ClaimDailyReward();
		battle.ClaimDailyReward();
		Assert.Equal(20f, ProfileHelper.Instance.CurrentDiamond);

		Host.Restart();
		Assert.Equal((true, 5), (BattleManager.Instance.DailyRewardClaimed, BattleManager.Instance.TodayBattles));

		// A record dated yesterday, even one marked claimed, is dropped when it loads: the new day
		// starts unclaimed with no battles.
		PlayerPrefs.SetString("DailyBattleReward", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + "_7_True_2");
		Host.Restart();
		Assert.Equal((false, 0), (BattleManager.Instance.DailyRewardClaimed, BattleManager.Instance.TodayBattles));
	}

	[Fact]
	public void EnteringABattleOpensItsSceneOrAsksForDiamonds()
	{
		var battle = BattleManager.Instance;
		var scenes = SceneManager.Instance;
		battle.JoinBattle();
		Assert.Equal(Scenes.MessageDialog, scenes.CurrentScene);
		Assert.Equal("You need 10 diamonds to join a battle.", Box.message);
		Box.OnYesButtonClicked();
		Assert.Null(scenes.CurrentScene);
		Assert.Equal(GroupHomeSceneType.BattleHome, GroupHomeSceneManager.Instance.lastPanel);
		battle.Replay();
		Box.OnNoButtonClicked();
		Assert.Equal(10f, ProfileHelper.Instance.CurrentDiamond);

		// With an argument, the join goes straight to the join-room scene and passes that argument
		// on as the scene's data.
		battle.JoinBattle("d");
		Assert.Equal(Scenes.JoinRoom, scenes.CurrentScene);
		Assert.Equal("d", scenes.CurrentData);
		battle.BattleWithFriends();
		Assert.Equal(Scenes.MessageInviteFriends, scenes.CurrentScene);
		Box.OnYesButtonClicked();
		Assert.Equal(Scenes.BattleLobbyFriends, scenes.CurrentScene);
		Assert.True(battle.PlayingWithFriends);

		battle.JoinFriendLobby();
		var pin = Top<DialogInputDataModel>();
		// An empty PIN keeps the input dialog open. A non-empty PIN opens the friends lobby with
		// the PIN as its data.
		pin.OnYesButtonClicked("");
		Assert.Equal(Scenes.MessageDialogInputPin, scenes.CurrentScene);
		pin.OnYesButtonClicked("4711");
		Assert.Equal(Scenes.BattleLobbyFriends, scenes.CurrentScene);
		Assert.Equal("4711", scenes.CurrentData);
		battle.Replay();
		Assert.Equal(Scenes.BattleLobbyFriends, scenes.CurrentScene);
		// Each lobby opening logs a battle_lobby_open event whose value after '=' gives the
		// reason, here in the order create, join, replay.
		Assert.Equal(new[] { "create_room", "join_room", "Replay" }, FirebaseAnalytics.Events.Where(e => e.StartsWith("battle_lobby_open")).Select(e => e.Split('=')[1]));
	}

	[Fact]
	public void ErrorsDisconnectsLeavingAndRewards()
	{
		var battle = BattleManager.Instance;
		var scenes = SceneManager.Instance;
		// Each pair is an error code and the localization key its dialog must show; -102 and -110
		// share one key.
		foreach (var c in new[] { (-130, "233"), (-102, "232"), (-110, "232"), (-1, "187") })
		{
			battle.HandleError(c.Item1);
			Assert.Equal(Scenes.MessageInviteFriends, scenes.CurrentScene);
			Assert.Equal(Localization.Get(c.Item2), Box.message);
			Box.OnYesButtonClicked();
			Assert.Equal(Scenes.HomeUI, scenes.CurrentScene);
			Assert.Equal(GroupHomeSceneType.BattleHome, scenes.CurrentData);
		}
		Assert.Equal(new[] { "https://itunes.apple.com/app/id0000000000" }, Application.openedUrls);
		// The server closing the game connection, or the protobuf one, opens the disconnect dialog.
		Action<Peer> serverCloses = peer =>
		{
			// Disposing the server-side stream closes that socket, so the client's next read sees
			// the end of the connection.
			peer.Stream.Dispose();
			Until(() => scenes.CurrentScene == Scenes.MessageDialog);
			Assert.Equal("You have been disconnected.", Box.message);
			Box.OnYesButtonClicked();
			Assert.Equal((Scenes.HomeUI, (object)GroupHomeSceneType.BattleHome), (scenes.CurrentScene, scenes.CurrentData));
		};
		// Leaving closes the connections and opens no dialog.
		Action left = () => { Thread.Sleep(50); Host.Step(); Assert.Equal(Scenes.HomeUI, scenes.CurrentScene); };
		using (var game = new Peer())
		using (var chat = new Peer())
		{
			var net = Connect(game, chat);
			Assert.True(net.IsConnecting);
			battle.Leave();
			// Closed blocks until end of stream, so Leave must really close both sockets, or the
			// read timeout throws.
			Assert.True(game.Closed && chat.Closed);
			Assert.False(net.IsConnecting);
			left();
		}
		using (var game = new Peer())
		using (var chat = new Peer())
		{
			Connect(game, chat);
			serverCloses(game);
		}
		using (var proto = new Peer())
		{
			var net = AvNetworkManager.Instance;
			(net.settings.protobuf, net.settings.protobufPort) = (true, proto.Port);
			net.Connect();
			Assert.True(net.IsConnecting);
			battle.Leave();
			Assert.True(proto.Closed);
			Assert.False(net.IsConnecting);
			left();
		}
		using (var proto = new Peer())
		{
			// The protobuf flag is still true from the block above and only the port changes, so
			// this block depends on running after that one.
			AvNetworkManager.Instance.settings.protobufPort = proto.Port;
			AvNetworkManager.Instance.Connect();
			serverCloses(proto);
		}

		// The room holds the local player "me" (score 9, status 0), a player with status 1 and one
		// with status 2. The test expects a victory reward of 16 for this room.
		JoinRoom(Player("me", 9, 0), Player("a", 5), Player("b", 3, 2));
		Assert.Equal(16, battle.CalculateVictoryReward());

		// The generated name is six digits and is kept: GetUserInfo builds the user id from it,
		// and the same name comes back after a restart.
		string name = battle.GenerateUserName(), id = null, user = null;
		battle.GetUserInfo(ref id, ref user);
		Assert.Matches("^[0-9]{6}$", name);
		Assert.Equal(("UserId_" + name, name), (id, user));
		Host.Restart();
		Assert.Equal(name, BattleManager.Instance.GenerateUserName());
	}

	[Fact]
	public void RequestsGoOutAsJsonAndRepliesReachTheirCallback()
	{
		// These are set before Connect so that the profile values travel in the join request.
		// loses and level keep their defaults of 0 and 1.
		PlayerPrefs.SetInt("Profile_Wins", 3);
		PlayerPrefs.SetInt("Profile_BattleRating", 7);
		PlayerPrefs.SetFloat("Profile_Diamond", 42);
		using (var game = new Peer())
		using (var chat = new Peer())
		{
			var net = Connect(game, chat);
			// The chat connection opens with a CONNECT message whose uid is "UserId_" plus the
			// sent name, so this message is the first read on chat.
			JObject hello = chat.Read();
			Assert.Equal((int)MessageFromSmartFox.CONNECT, (int)hello["type"]);
			Assert.Equal("UserId_" + (string)hello["name"], (string)hello["uid"]);

			new RequestJoinRoom().Send(net.Client());
			JObject join = game.Read();
			Assert.Equal((int)GameMessagesToServer.JOIN_ROOM, (int)join["type"]);
			Assert.Equal(new[] { 3, 0, 7, 42, 1 }, new[] { "wins", "loses", "battleRating", "numberDiamond", "level" }.Select(k => (int)join[k]));
			Assert.Contains(Debug.logs, l => l.StartsWith("Warning: Send Message:JOIN_ROOM-{"));
			new RequestCreateRoom().Send(net.Client());
			Assert.Equal((int)GameMessagesToServer.ENTER_CREATE_ROOM_SCREEN, (int)game.Read()["type"]);

			object reply = null;
			// Sending with a reply type registers a callback for the next JOIN_ROOM_STATUS. The
			// reply reaches the callback already parsed as M_S_Join_Room_Status.
			new RequestJoinSpecificRoom("AB12", true).Send(net.Client(), MessagesFromServer.JOIN_ROOM_STATUS, typeof(M_S_Join_Room_Status), r => reply = r);
			JObject specific = game.Read();
			Assert.Equal((int)GameMessagesToServer.JOIN_SPECIFIC_ROOM, (int)specific["type"]);
			Assert.Equal("AB12", (string)specific["invited_code"]);
			Assert.True((bool)specific["is_owner_replay"]);
			game.Write("{'type':7,'room_id':'R9','room':{'room_id':'R9','list_player_view':[]}}");
			Until(() => reply != null);
			Assert.Equal("R9", ((M_S_Join_Room_Status)reply).room_id);
			Assert.Null(net.Room); // a reply goes to its callback, not to Process

			new M_Chat_Public(ChatChannel.GAME_BOARD, "hi").Send(net.Client());
			new M_Chat_LeaveParty().Send(net.Client());
			Assert.True(JToken.DeepEquals(JObject.Parse("{'type':3,'channel':1,'mess':'hi'}"), chat.Read()));
			Assert.Equal((int)MessageFromSmartFox.LEAVE_PARTY, (int)chat.Read()["type"]);
			net.Client().MakeDisconnect();
			Assert.Null(net.Client().GameClient);
			new RequestJoinRoom().Send(net.Client()); // dropped without a connection
		}
	}

	[Fact]
	public void NoticesAreReadAndProcessedOnTheMainThread()
	{
		Message announced = null;
		MessageBus.Instance.Subscribe(MessageBusType.Evt_Room_Join_Status, m => announced = m);
		using (var game = new Peer())
		using (var chat = new Peer())
		{
			var net = Connect(game, chat);
			var replies = new List<object>();
			net.Client().RegisterHandlerWithCallback(MessagesFromServer.GLOBAL_MESSAGE, typeof(M_S_GlobalMessage), replies.Add, true);
			net.Client().RegisterHandlerWithCallback(MessagesFromServer.HAS_ERROR, typeof(M_S_HasError), replies.Add, false);
			chat.Write("{'type':2,'user':'bob','mess':'hi','clientid':'c1'}\n{'type':3,'id':'wave'}");
			// The first error, -102, goes to the one-shot handler, so its log line is absent. -110
			// and -5 are logged, -110 under its name and -5 as its number. Type 99 sits among the
			// messages, and every message after it must still be handled.
			game.Write("{'type':4,'mess':'maintenance'}\n{'type':5,'num':1}\n{'type':5,'num':2}\n{'type':6,'error_code':-102}\n{'type':99}\n{'type':6,'error_code':-110}\n{'type':6,'error_code':-5}");
			game.Write("{'type':7,'room_id':'R1','extra':'x','room':{'room_id':'R1','song_id':4,'list_player_view':[{'sid':'s1','user_name':'ann','score':12}]}}");
			// Waiting on both the room and the chat log makes sure both connections' data has been
			// processed before the checks.
			Until(() => net.Room != null && Debug.logs.Contains("Warning: chat action : wave"));
			Assert.Equal("ann", net.Room.list_player_view[0].user_name);
			Assert.Same(net.Room, ((M_S_Join_Room_Status)announced.data).room);
			Assert.Subset(new HashSet<string>(Debug.logs), new HashSet<string> { "Log: [Private]:c1-bob say hi my chat : False", "Warning: chat action : wave",
				"Warning: [M_S_SystemMess]:maintenance", "Error: Co error server gui ve ne:ROOM_FULL", "Error: Co error server gui ve ne:-5" });
			// A kept handler takes every reply of its type, a one-shot one the next only.
			Assert.Equal(new[] { 1, 2 }, replies.OfType<M_S_GlobalMessage>().Select(m => m.num));
			Assert.Equal(-102, replies.OfType<M_S_HasError>().Single().error_code);
			Assert.DoesNotContain("Error: Co error server gui ve ne:NOT_FOUND", Debug.logs);
			net.Client().MakeDisconnect();
		}

		using (var proto = new Peer())
		{
			var net = AvNetworkManager.Instance;
			(net.settings.protobuf, net.settings.protobufPort) = (true, proto.Port);
			net.Connect();
			var room = new DataRoomInfor { room_id = "P1", song_id = 3, room_type = 1 };
			room.list_player_view.Add(new DataPlayerInfor { sid = "s2", user_name = "cy", score = 7, battleRating = 4 });
			Serializer.SerializeWithLengthPrefix(proto.Stream, new GeneralEmitFromServer { an_room_join_status = new ANNOUCERoomJoinStatus { room_id = "P1", extra = "e", room = room } }, PrefixStyle.Base128);
			// net.Room still holds R1 from the JSON block. The wait is therefore for R1 to be
			// replaced, and the condition cannot meet a null room.
			Until(() => net.Room.room_id == "P1");
			var status = (M_S_Join_Room_Status)announced.data;
			Assert.Equal(("P1", "e", 3, 1), (status.room_id, status.extra, net.Room.song_id, net.Room.room_type));
			ServerPlayerView cy = net.Room.list_player_view.Single();
			Assert.Equal(("s2", "cy", 7, 4), (cy.sid, cy.user_name, cy.score, cy.battleRating));
			SingletonMono<ProtobufServerManager>.Instance.DisconnectToServer();
		}

		// The converters: null records give defaults, and every entry of the list becomes a view.
		Assert.Null(new RoomServerData(null).list_player_view);
		var two = new DataRoomInfor();
		two.list_player_view.AddRange(new[] { null, new DataPlayerInfor { user_name = "z" } });
		Assert.Equal(new string[] { null, "z" }, new RoomServerData(two).list_player_view.Select(p => p.user_name));
		Assert.Null(new M_S_Join_Room_Status(new GeneralEmitFromServer { an_room_join_status = new ANNOUCERoomJoinStatus() }).room.list_player_view);
	}

	[Fact]
	public void PlayerPanelsShowTheRoom()
	{
		// The server's room: the local player (user id from the name "me") is known by its user_id.
		PlayerPrefs.SetString("name_online", "me");
		using (var game = new Peer())
		using (var chat = new Peer())
		{
			var net = Connect(game, chat);
			game.Write("{'type':7,'room_id':'R','room':{'room_id':'R','list_player_view':[{'sid':'s1','user_id':'UserId_a','user_name':'a','score':50,'game_status':1}," +
				"{'sid':'s2','user_id':'UserId_me','user_name':'me','score':30,'battleRating':5},{'sid':'s3','user_id':'UserId_b','user_name':'b','score':50,'game_status':1}]}}");
			Until(() => net.Room != null);
			net.Client().MakeDisconnect();
		}
		Assert.Equal("s2", AvNetworkManager.Instance.SID);
		var panel = new GameObject("panel").AddComponent<PlayerInGameController>();
		var items = Enumerable.Range(0, 4).Select(i => new GameObject("item" + i).AddComponent<PlayerItemViewInGame>()).ToList();
		items.ForEach(i => i.gameObject.SetActive(false));
		Host.Set(panel, "listItem", items);
		panel.Setup();
		panel.Refresh();
		Assert.Equal(new[] { true, true, true, false }, items.Select(i => i.gameObject.activeSelf));
		Assert.Equal(new[] { "me", "a", "b" }, items.Take(3).Select(i => Host.Get<UILabel>(i, "lbName").text));
		Assert.Equal(new[] { "30", "50", "50" }, items.Take(3).Select(i => Host.Get<UILabel>(i, "lbScore").text));
		// a and b tie at 50, yet only a, the first of the two, carries the best mark.
		Assert.Equal(new[] { false, true, false }, items.Take(3).Select(i => Host.Get<GameObject>(i, "bestMark").activeSelf));

		var go = new GameObject("player");
		go.AddComponent<UIWidget>();
		var view = go.AddComponent<PlayerItemView>();
		Texture mine = new Texture2D(1, 1), theirs = new Texture2D(1, 1);
		Host.Set(view, "defaultAvatar_me", mine);
		Host.Set(view, "defaultAvatar", theirs);
		Func<string, bool> on = f => Host.Get<GameObject>(view, f).activeSelf;
		// The local player's medal follows the profile's rating (0), not the room's (5).
		view.InitUI(AvNetworkManager.Instance.Room.list_player_view[1], true);
		Assert.Equal((1f, true, false, false, true), (go.GetComponent<UIWidget>().alpha, on("wait"), on("checkIcon"), on("winMedal"), on("loseMedal")));
		Assert.Same(mine, Host.Get<UITexture>(view, "avatarSprite").mainTexture);

		var dropped = Player("x", 0, (int)GameStatus.Drop);
		dropped.user_id = "1234";
		dropped.battleRating = 3;
		view.InitUI(dropped, false);
		Assert.Equal((0.3f, false, true, true, false), (go.GetComponent<UIWidget>().alpha, on("wait"), on("checkIcon"), on("winMedal"), on("loseMedal")));
		// Starting from a real texture shows that the callback passed null, rather than never
		// having run.
		Texture2D got = new Texture2D(1, 1);
		int thread = 0;
		// The invalid host and the closed proxy make the download fail. The callback must still
		// run, and on the test's own thread.
		Singleton<ResourceLoaderManager>.Instance.DownLoadTexture("http://example.invalid/a.png", t => { got = t; thread = Thread.CurrentThread.ManagedThreadId; });
		Until(() => thread != 0);
		Thread.Sleep(200);
		Host.Step();
		Assert.Null(got);
		Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
		Assert.Same(theirs, Host.Get<UITexture>(view, "avatarSprite").mainTexture);
		view.InitUI(null, false);
		Assert.False(go.activeSelf);

		var order = new List<ServerPlayerView> { Player("b", 5), Player("c", 9), Player("a", 5), Player("d", 5) };
		order[3].perfect = 1;
		// Expected order: c with 9 first, then d, which ties at 5 but has perfect set, then b
		// before a.
		order.Sort(new ComparePlayerWithScore());
		Assert.Equal("cdba", string.Concat(order.Select(p => p.user_name)));
	}

	[Fact]
	public void OnlineRankingAnswersFromTheCacheAtMostEvery30Seconds()
	{
		var ranking = OnlineRankingManager.Instance;
		bool? answer = null;
		ranking.RequestRankingData(r => answer = r);
		Assert.False(answer);
		Assert.Null(ranking.Ranks);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "global_rank"),
			"{\"data\":[{\"user_name\":\"top\",\"score\":9},{\"user_name\":\"a\",\"score\":8},{\"user_name\":\"b\",\"score\":7}],\"index_me\":4}");
		ranking.RequestRankingData(r => answer = r);
		Assert.False(answer); // within 30 s: the file is not read
		// Moving the last request time back 31 s lets the next request through, and that request
		// reads the file.
		Host.Set(ranking, "lastRequestTime", DateTime.Now.AddSeconds(-31));
		ranking.RequestRankingData(r => answer = r);
		Assert.True(answer);
		ranking.RequestRankingData(r => answer = r);
		Assert.True(answer);
		// The file's first entry is not in Ranks, and MyRank is index_me plus one: 4 gives 5.
		Assert.Equal(new[] { "a", "b" }, ranking.Ranks.Select(r => r.user_name));
		Assert.Equal(5, ranking.MyRank);
		// A missing file yields an object with null data instead of throwing.
		Assert.Null(FileUtilities.DeserializeObjectFromFile<GlobalRankingUser>("none").data);
	}
}
