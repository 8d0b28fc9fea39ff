using System;
using System.Collections.Generic;
using Evvezo.PianoChallenge;
using LanteDor.Multiplayer;
using Newtonsoft.Json.Linq;

/// <summary>
/// The game and chat connections. Each line a server sends is a JSON object whose type field (a
/// MessagesFromServer) picks what reads it: a registered reply handler, else the notice's M_S_ class.
/// Lines are read on the socket thread and handled on the main thread.
/// </summary>
public class AvClient
{
	static readonly Dictionary<MessagesFromServer, Type> notices = new Dictionary<MessagesFromServer, Type>
	{
		{ MessagesFromServer.CHAT_PUBLIC, typeof(M_S_ChatPublic) },
		{ MessagesFromServer.CHAT_PRIVATE, typeof(M_S_ChatPrivate) },
		{ MessagesFromServer.EVENT_TYPE, typeof(M_S_EventType) },
		{ MessagesFromServer.SYSTEM_MESS, typeof(M_S_SystemMess) },
		{ MessagesFromServer.GLOBAL_MESSAGE, typeof(M_S_GlobalMessage) },
		{ MessagesFromServer.HAS_ERROR, typeof(M_S_HasError) },
		{ MessagesFromServer.JOIN_ROOM_STATUS, typeof(M_S_Join_Room_Status) }
	};

	readonly Dictionary<MessagesFromServer, (Type type, Action<object> callback, bool keep)> handlers = new Dictionary<MessagesFromServer, (Type, Action<object>, bool)>();
	readonly Action<Action> runOnMainThread;

	public Connection ChatClient { get; private set; }
	public Connection GameClient { get; private set; }

	public AvClient(Action<Action> runOnMainThread)
	{
		this.runOnMainThread = runOnMainThread;
	}

	public void Connect(string host, int gamePort, int chatPort)
	{
		// The server closing the game connection ends the battle with the disconnect dialog.
		GameClient = Open(host, gamePort, () => runOnMainThread(() => BattleManager.Instance.OnDisconnected()));
		ChatClient = Open(host, chatPort, null);
	}

	Connection Open(string host, int port, Action closed)
	{
		Connection connection = new Connection();
		connection.Received += OnReceived;
		connection.Closed += closed;
		connection.Connect(host, port);
		return connection;
	}

	/// <summary>
	/// The next reply of type mess (every one while keep) is read into responseType and handed to callback.
	/// </summary>
	public void RegisterHandlerWithCallback(MessagesFromServer mess, Type responseType, Action<object> callback, bool keep)
	{
		lock (handlers)
			handlers[mess] = (responseType, callback, keep);
	}

	public void MakeDisconnect()
	{
		if (GameClient != null)
			GameClient.Disconnect();
		if (ChatClient != null)
			ChatClient.Disconnect();
		GameClient = ChatClient = null;
	}

	void OnReceived(string line)
	{
		JObject json = JObject.Parse(line);
		MessagesFromServer kind = (MessagesFromServer)(int)json["type"];
		(Type type, Action<object> callback, bool keep) handler;
		lock (handlers)
		{
			if (handlers.TryGetValue(kind, out handler) && !handler.keep)
				handlers.Remove(kind);
		}
		Type notice;
		if (handler.callback != null)
		{
			object reply = json.ToObject(handler.type);
			runOnMainThread(() => handler.callback(reply));
		}
		else if (notices.TryGetValue(kind, out notice))
		{
			runOnMainThread(((M_S_Base)json.ToObject(notice)).Process);
		}
	}
}
