/*
 * Builds outgoing chat messages. Each class sets the inherited type code in its constructor from
 * MessageFromSmartFox and carries the fields for one request: connecting, joining or leaving a
 * room or party, public or private chat, or an action id. The inherited Send serializes the object
 * for the chat client.
 */
using UnityEngine;

/// <summary>
/// The values are fixed explicitly because M_Chat_Public sends the channel as its int value.
/// </summary>
public enum ChatChannel{
	LOBBY=0,
	GAME_BOARD=1,
	EPSORT=2
};

public class M_Chat_Connect:M_Chat_Base{
	public string name;
	public string uid;
	public M_Chat_Connect(string name_,string uid_){
		type = (int)MessageFromSmartFox.CONNECT;
		this.name = name_;
		this.uid = uid_;
	}
}

public class M_Chat_JoinRoom:M_Chat_Base{
	public string room;
	public M_Chat_JoinRoom(string r){
		type = (int)MessageFromSmartFox.JOIN_ROOM;
		this.room = r;
	}
}

public class M_Chat_LeaveRoom:M_Chat_Base{
	public M_Chat_LeaveRoom(){
		type = (int)MessageFromSmartFox.LEAVE_ROOM;
	}
}

public class M_Chat_Public:M_Chat_Base{
	public int channel;
	public string mess;
	public M_Chat_Public(ChatChannel chan,string m){
	type = (int)MessageFromSmartFox.CHAT_PUBLIC;
		this.mess = m;
		this.channel = (int)chan;
	}
}

public class M_Chat_Private:M_Chat_Base{
	public string mess;
	public string uid;
	public M_Chat_Private(string m,string uid){
		type = (int)MessageFromSmartFox.CHAT_PRIVATE;
		this.mess = m;
		this.uid = uid;
	}
}

public class M_Chat_Action:M_Chat_Base{
	public string id;
	public M_Chat_Action(string _id){
		type = (int)MessageFromSmartFox.EVENT_TYPE;
		id = _id;
	}
}

public class M_Chat_JoinParty:M_Chat_Base{
	public string p;
	public M_Chat_JoinParty(string party){
		p = party;
		type = (int)MessageFromSmartFox.JOIN_PARTY;
	}
}

public class M_Chat_LeaveParty:M_Chat_Base{
	public M_Chat_LeaveParty(){
		type = (int)MessageFromSmartFox.LEAVE_PARTY;
	}
}
