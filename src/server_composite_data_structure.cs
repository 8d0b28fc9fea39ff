/*
 * Client-side copies of the server's player and room state. The constructors take protobuf records
 * and copy their fields, and RoomServerData turns each player record into a ServerPlayerView.
 * SyncMeData holds the local player's running hit counts and score.
 */
using System.Collections.Generic;
using System;

public class ServerPlayerView {

    public string sid;
    public string user_id;
    public string user_name;
    public int perfect;
    public int good;
    public int bad;
    public int score;
    public int game_status;

    /// <summary>
    /// Stays false for views built with the parameterless constructor.
    /// </summary>
    public bool need_sync = false;

    public long last_update;
    public string room_id;

    public int numberDiamond;

    public int wins;
    public int loses;
    public int battleRating;
    public bool auto_bot;

    public ServerPlayerView() {
    }
    public ServerPlayerView(Evvezo.server.protobuf.PC.Dataclass.DataPlayerInfor data) {
        // A null record leaves every field at its default, so the caller still gets an object.
        if (data == null)
            return;
        this.sid = data.sid;
        this.user_id = data.user_id;
        this.user_name = data.user_name;
        this.perfect = data.perfect;
        this.good = data.good;
        this.bad = data.bad;
        this.score = data.score;
        this.game_status = data.game_status;
        this.need_sync = data.need_sync;
        this.last_update = data.last_update;
        this.room_id = data.room_id;
        this.wins = data.wins;
        this.battleRating = data.battleRating;
        this.loses = data.loses;
        this.numberDiamond = data.numberDiamond;
    }
}
public class RoomServerData {
    public string room_id;
    public int status;
    public string owner_room_id;
    public long last_update;
    public int time_auto_start;
    public int song_id;

    public bool need_sync;
    public List<ServerPlayerView> list_player_view;
    public int room_type;

    public RoomServerData() { }

    public RoomServerData(Evvezo.server.protobuf.PC.Dataclass.DataRoomInfor data) {

        // With null data, list_player_view stays null rather than empty.
        if (data == null)
            return;
        this.room_id = data.room_id;
        this.status = data.status;
        this.owner_room_id = data.owner_room_id;
        this.last_update = data.last_update;
        this.time_auto_start = data.time_auto_start;
        this.song_id = data.song_id;
        this.room_type = data.room_type;
        List<ServerPlayerView> lstPlayView = new List<ServerPlayerView>();
        // Copies the player records into an array first and then wraps each one in order; a null
        // entry becomes a view with default fields.
        Evvezo.server.protobuf.PC.Dataclass.DataPlayerInfor[] tab = new Evvezo.server.protobuf.PC.Dataclass.DataPlayerInfor[data.list_player_view.Count];
        data.list_player_view.CopyTo(tab, 0);
        for (int index = 0; index < tab.Length; index++) {
            lstPlayView.Add(new ServerPlayerView(tab[index]));
        }
        this.list_player_view = lstPlayView;
    }
}

public class SyncMeData {
    public int perfect;
    public int good;
    public int bad;
    public int score;
    public int status;

    /// <summary>
    /// Not created here; Reset only clears it when something else has assigned it.
    /// </summary>
    public Dictionary<string, int> notes;

    public SyncMeData() {
        Reset();
    }
    /// <summary>
    /// Zeroes the counters and sets status to game_status.none. Clearing notes in place keeps the
    /// same dictionary instance for anyone holding it.
    /// </summary>
    public void Reset() {
        this.perfect = 0;
        this.score = 0;
        this.good = 0;
        this.bad = 0;
        this.status = (int)game_status.none;
        if (notes != null)
            notes.Clear();
    }
}
