/*
 * Builds three room requests, each of which copies the player's wins, losses, battle rating,
 * diamond count and level from the ProfileHelper singleton when it is constructed, and sets its
 * request kind from BaseRequest.TYPE_REQUEST. The values are a snapshot, so later profile changes
 * do not reach a request that is already built. The specific-room request also carries a room code
 * and an owner flag.
 */
using UnityEngine;
using JsonFx.Json;
using Evvezo.PianoChallenge;
public class RequestJoinRoom : BaseRequest
{
    public int level;// ProfileHelper.GetUserLevel
    public int wins;
    public int loses;
    public int battleRating;
    public int numberDiamond;
    public RequestJoinRoom()
    {
        this.type = (int)BaseRequest.TYPE_REQUEST.JOIN_ROOM;
        wins = SingletonMono<ProfileHelper>.Instance.Wins;
        loses = SingletonMono<ProfileHelper>.Instance.Loses;
        battleRating = SingletonMono<ProfileHelper>.Instance.BattleRating;
        // CurrentDiamond is narrowed to int by the cast.
        numberDiamond = (int)SingletonMono<ProfileHelper>.Instance.CurrentDiamond;
        level = SingletonMono<ProfileHelper>.Instance.GetUserLevel();
    }

}

public class RequestCreateRoom : BaseRequest
{
    public int level;// ProfileHelper.GetUserLevel
    public int wins;
    public int loses;
    public int battleRating;
    public int numberDiamond;
    public RequestCreateRoom()
    {
        // Creating a room is tagged ENTER_CREATE_ROOM_SCREEN rather than a join kind.
        this.type = (int)BaseRequest.TYPE_REQUEST.ENTER_CREATE_ROOM_SCREEN;
        wins = SingletonMono<ProfileHelper>.Instance.Wins;
        loses = SingletonMono<ProfileHelper>.Instance.Loses;
        battleRating = SingletonMono<ProfileHelper>.Instance.BattleRating;
        numberDiamond = (int)SingletonMono<ProfileHelper>.Instance.CurrentDiamond;
        level = SingletonMono<ProfileHelper>.Instance.GetUserLevel();
    }
}

public class RequestJoinSpecificRoom : BaseRequest
{
    public int level;// ProfileHelper.GetUserLevel
    public int wins;
    public int loses;
    public int battleRating;
    public int numberDiamond;
    public string invited_code;
    public bool is_owner_replay;
    public RequestJoinSpecificRoom(string roomCode,bool imOwner = false)
    {
        this.type = (int)BaseRequest.TYPE_REQUEST.JOIN_SPECIFIC_ROOM;
        wins = SingletonMono<ProfileHelper>.Instance.Wins;
        loses = SingletonMono<ProfileHelper>.Instance.Loses;
        battleRating = SingletonMono<ProfileHelper>.Instance.BattleRating;
        numberDiamond = (int)SingletonMono<ProfileHelper>.Instance.CurrentDiamond;
        level = SingletonMono<ProfileHelper>.Instance.GetUserLevel();
        // The room code is stored exactly as passed, with no check.
        invited_code = roomCode;
        // imOwner defaults to false, so a call with only a code sends is_owner_replay as false.
        this.is_owner_replay = imOwner;
    }
}
