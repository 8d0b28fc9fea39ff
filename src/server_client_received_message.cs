/*
 * Handles messages received from the server. Each subclass holds the fields of one message and
 * acts on it in Process, mostly by logging it. The room join status instead forwards itself on the
 * message bus.
 */
using UnityEngine;

#region NEW MESSAGE STRUCT             
public abstract class M_S_Base {
	public abstract void Process();
}

public class M_S_ChatPublic:M_S_Base{
	public int channel;
	public string user;
	public string mess;
	public string clientid;
	public string uid;

	public override void Process ()
	{
	}
}

public class M_S_ChatPrivate:M_S_Base{
	public string user;
	public string mess;
	public string clientid;
	public string uid;
	public bool mychat;
	public override void Process ()
	{
		Debug.Log ("[Private]:" + clientid + "-" + user + " say " + mess + " my chat : " + mychat);
	}
}

public class M_S_EventType:M_S_Base{
	public string id;
	public string clientid;
	public string uid;
	public string user;
	public override void Process ()
	{
		Debug.LogWarning("chat action : " + id);
	
	}
}

public class M_S_SystemMess:M_S_Base{
	public string mess;
	public override void Process ()
	{
		Debug.LogWarning ("[M_S_SystemMess]:" + mess);
	}
}

public class M_S_GlobalMessage :M_S_Base{
    public string message;
    public int num;

    public override void Process()
    {
   
    }
}


#endregion


#region M_S
public class M_S_HasError : M_S_Base {
    public int error_code;

    public override void Process() {
        // Casting to ResultCode makes the log show the enum name; a code with no matching member
        // prints as its number.
        ResultCode code = (ResultCode)error_code;
        Debug.LogError("Co error server gui ve ne:" + code);
    }
}

public class M_S_Join_Room_Status : M_S_Base
{
    public string room_id;
    public string extra;
    public RoomServerData room;

    /// <summary>
    /// Every instance shares this one bus message, and each Process call overwrites its data with
    /// the latest status before announcing it.
    /// </summary>
    static Evvezo.Utils.MessageBus.Message action = new Evvezo.Utils.MessageBus.Message(MessageBusType.Evt_Room_Join_Status);
    public M_S_Join_Room_Status()
    {
    }
    /// <summary>
    /// Copies the field references, so the new object shares the same RoomServerData instance as
    /// data.
    /// </summary>
    public M_S_Join_Room_Status(M_S_Join_Room_Status data)
    {
        this.extra = data.extra;
        this.room = data.room;
        this.room_id = data.room_id;
    }

    /// <summary>
    /// Reads the room join payload from the general server emit and wraps its room in a
    /// RoomServerData, which keeps default fields if that room is null.
    /// </summary>
    public M_S_Join_Room_Status(Evvezo.server.protobuf.PC.Dataclass.GeneralEmitFromServer _data)
    {
        Evvezo.server.protobuf.PC.Dataclass.ANNOUCERoomJoinStatus data = _data.an_room_join_status;
        this.extra = data.extra;
        this.room = new RoomServerData(data.room);
        this.room_id = data.room_id;
    }

    public override void Process()
    {
        action.data = this;
        Evvezo.Utils.MessageBus.MessageBus.Annouce(action);
    }
}
#endregion
