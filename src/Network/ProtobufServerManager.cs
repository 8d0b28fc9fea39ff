using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using Evvezo.PianoChallenge;
using Evvezo.server.protobuf.PC.Dataclass;

/// <summary>
/// Connection to the protobuf game server, which sends GeneralEmitFromServer messages, each with a
/// varint length before it.
/// </summary>
public class ProtobufServerManager : SingletonMono<ProtobufServerManager>
{
	TcpClient tcp;
	volatile bool connected;

	public bool IsConnected { get { return connected; } }

	public void ConnectToServer(string host, int port)
	{
		AvNetworkManager network = SingletonMono<AvNetworkManager>.Instance;
		tcp = new TcpClient();
		tcp.Connect(host, port);
		NetworkStream stream = tcp.GetStream();
		connected = true;
		new Thread(() =>
		{
			try
			{
				GeneralEmitFromServer message;
				while ((message = Serializer.DeserializeWithLengthPrefix<GeneralEmitFromServer>(stream, PrefixStyle.Base128)) != null)
				{
					GeneralEmitFromServer received = message;
					if (received.an_room_join_status != null)
						network.RunOnMainThread(() => new M_S_Join_Room_Status(received).Process());
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			// Closed by the server, not by DisconnectToServer: the battle ends with the disconnect dialog.
			bool dropped = connected;
			connected = false;
			if (dropped)
				network.RunOnMainThread(() => BattleManager.Instance.OnDisconnected());
		}) { IsBackground = true }.Start();
	}

	public void DisconnectToServer()
	{
		connected = false;
		if (tcp != null)
			tcp.Close();
	}
}
