/// <summary>
/// Base of the room requests; each TYPE_REQUEST value is the GameMessagesToServer one it is sent as.
/// </summary>
public abstract class BaseRequest : M_C_Base
{
	public enum TYPE_REQUEST
	{
		JOIN_ROOM = (int)GameMessagesToServer.JOIN_ROOM,
		ENTER_CREATE_ROOM_SCREEN = (int)GameMessagesToServer.ENTER_CREATE_ROOM_SCREEN,
		JOIN_SPECIFIC_ROOM = (int)GameMessagesToServer.JOIN_SPECIFIC_ROOM
	}
}
