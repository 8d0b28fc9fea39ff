using ProtoBuf;

namespace Evvezo.server.protobuf.PC.Dataclass
{
    /// <summary>
    /// The protobuf server's notice that a room was joined or changed.
    /// </summary>
    [ProtoContract]
    public class ANNOUCERoomJoinStatus
    {
        [ProtoMember(1)] public string room_id;
        [ProtoMember(2)] public string extra;
        [ProtoMember(3)] public DataRoomInfor room;
    }
}
