/// <summary>
/// The type field of the requests sent to the game server.
/// </summary>
public enum GameMessagesToServer
{
	JOIN_ROOM = 1,
	ENTER_CREATE_ROOM_SCREEN,
	JOIN_SPECIFIC_ROOM
}
