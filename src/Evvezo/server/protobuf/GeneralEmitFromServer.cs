using ProtoBuf;

namespace Evvezo.server.protobuf.PC.Dataclass
{
    /// <summary>
    /// Every message of the protobuf server; the one notice it carries is set.
    /// </summary>
    [ProtoContract]
    public class GeneralEmitFromServer
    {
        [ProtoMember(1)] public ANNOUCERoomJoinStatus an_room_join_status;
    }
}
