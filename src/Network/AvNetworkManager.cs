using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using UnityEngine;
using Evvezo.PianoChallenge;
using Evvezo.Utils.MessageBus;

/// <summary>
/// Owns the connection to the game servers and keeps the room the player is in. Work from socket
/// threads is queued and run in Update, on the main thread.
/// </summary>
public class AvNetworkManager : SingletonMono<AvNetworkManager>
{
	/// <summary>Where the servers are: read from Resources/network_settings.json.</summary>
	[Serializable]
	public class Settings
	{
		public string host = "127.0.0.1";
		public int gamePort;
		public int chatPort;
		public int protobufPort;
		public bool protobuf;
	}

	public Settings settings;
	AvClient client;
	readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();

	/// <summary>
	/// The session id the game server gave this player, taken from the room: the sid of the room's
	/// player whose user_id is this player's. The players' sid fields are compared with it.
	/// </summary>
	public string SID { get; set; }

	public RoomServerData Room { get; private set; }

	public bool IsConnecting
	{
		get
		{
			if (IsEnableProtobug())
				return SingletonMono<ProtobufServerManager>.Instance.IsConnected;
			return client.GameClient != null && client.GameClient.Connected;
		}
	}

	void Awake()
	{
		settings = JsonConvert.DeserializeObject<Settings>(Resources.Load<TextAsset>("network_settings").text);
		client = new AvClient(RunOnMainThread);
		SingletonMono<MessageBus>.Instance.Subscribe(MessageBusType.Evt_Room_Join_Status, OnRoomJoinStatus);
	}

	void Update()
	{
		Action action;
		while (mainThread.TryDequeue(out action))
			action();
	}

	void OnRoomJoinStatus(Message message)
	{
		Room = ((M_S_Join_Room_Status)message.data).room;
		string userId = null, userName = null;
		BattleManager.Instance.GetUserInfo(ref userId, ref userName);
		ServerPlayerView me = Room.list_player_view == null ? null : Room.list_player_view.Find(p => p.user_id == userId);
		if (me != null)
			SID = me.sid;
	}

	/// <summary>Safe from any thread: the action runs in the next Update.</summary>
	public void RunOnMainThread(Action action)
	{
		mainThread.Enqueue(action);
	}

	public AvClient Client()
	{
		return client;
	}

	public bool IsEnableProtobug()
	{
		return settings.protobuf;
	}

	/// <summary>Opens the protobuf server's connection, or the game and chat ones and signs in to the chat.</summary>
	public void Connect()
	{
		if (IsEnableProtobug())
		{
			SingletonMono<ProtobufServerManager>.Instance.ConnectToServer(settings.host, settings.protobufPort);
			return;
		}
		client.Connect(settings.host, settings.gamePort, settings.chatPort);
		string userId = null, userName = null;
		BattleManager.Instance.GetUserInfo(ref userId, ref userName);
		new M_Chat_Connect(userName, userId).Send(client);
	}
}
