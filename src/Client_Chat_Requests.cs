/*
 * Base classes for outgoing requests. Each wraps itself in a JSONMessage and sends it on the chat
 * or game connection of an AvClient, and does nothing when the client or that connection is null.
 */
using System;
using UnityEngine;

public abstract class M_Chat_Base {
	public int type;
	protected M_Chat_Base() { }

	public void Send(AvClient client) {
        if (client != null && client.ChatClient != null) {
            LanteDor.Multiplayer.Messages.IMessage msg = new LanteDor.Multiplayer.Messages.JSONMessage(this);
            client.ChatClient.Send(msg);
        }
    }
}

public abstract class M_C_Base {
	public int type;
	protected M_C_Base() { }

	public void Send(AvClient c) {
		if (c != null && c.GameClient != null) {
			LanteDor.Multiplayer.Messages.IMessage msg = new LanteDor.Multiplayer.Messages.JSONMessage(this);
			Debug.LogWarning("Send Message:" + (GameMessagesToServer)type + "-" + msg.MessageText);
			c.GameClient.Send (msg);
		}
	}

	/// <summary>
	/// Registers the handler for responseMess before sending, so the callback is in place when the
	/// reply of responseType comes back.
	/// </summary>
	public void Send(AvClient c, MessagesFromServer responseMess, System.Type responseType ,Action<System.Object> callback)
	{
		
		if (c != null && c.GameClient != null) {
			LanteDor.Multiplayer.Messages.IMessage msg = new LanteDor.Multiplayer.Messages.JSONMessage(this);
			c.RegisterHandlerWithCallback (responseMess, responseType, callback, false);
            c.GameClient.Send (msg);
		}
    }

}
