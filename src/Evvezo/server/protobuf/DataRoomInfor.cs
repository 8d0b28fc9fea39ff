/*
 * The protobuf form of a room and its players; the ProtoMember tags fix the wire layout.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Evvezo.server.protobuf.PC.Dataclass
{
    /// <summary>
    /// A room as the protobuf server sends it.
    /// </summary>
    [ProtoContract]
    public class DataRoomInfor
    {
        [ProtoMember(1)] public string room_id;
        [ProtoMember(2)] public int status;
        [ProtoMember(3)] public string owner_room_id;
        [ProtoMember(4)] public long last_update;
        [ProtoMember(5)] public int time_auto_start;
        [ProtoMember(6)] public int song_id;
        [ProtoMember(7)] public int room_type;
        /// <summary>
        /// Starts as an empty list, so a room sent with no players still has a non-null list.
        /// </summary>
        [ProtoMember(8)] public List<DataPlayerInfor> list_player_view = new List<DataPlayerInfor>();
    }
}
