/*
 * The protobuf record of one player in a room. The ProtoMember numbers are the wire field tags, so
 * they must stay the same for the client to read what the server sends.
 */
using ProtoBuf;

namespace Evvezo.server.protobuf.PC.Dataclass
{
    /// <summary>
    /// One player's record as the protobuf server sends it.
    /// </summary>
    [ProtoContract]
    public class DataPlayerInfor
    {
        [ProtoMember(1)] public string sid;
        [ProtoMember(2)] public string user_id;
        [ProtoMember(3)] public string user_name;
        /// <summary>
        /// Per-grade hit counts; score is a separate field and is not computed from them here.
        /// </summary>
        [ProtoMember(4)] public int perfect;
        [ProtoMember(5)] public int good;
        [ProtoMember(6)] public int bad;
        [ProtoMember(7)] public int score;
        [ProtoMember(8)] public int game_status;
        [ProtoMember(9)] public bool need_sync;
        [ProtoMember(10)] public long last_update;
        [ProtoMember(11)] public string room_id;
        [ProtoMember(12)] public int wins;
        [ProtoMember(13)] public int loses;
        [ProtoMember(14)] public int battleRating;
        [ProtoMember(15)] public int numberDiamond;
    }
}
