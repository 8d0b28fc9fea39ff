/// <summary>
/// The type field of each line the servers send; it picks the M_S_ class the line is read into.
/// </summary>
public enum MessagesFromServer
{
	CHAT_PUBLIC = 1,
	CHAT_PRIVATE,
	EVENT_TYPE,
	SYSTEM_MESS,
	GLOBAL_MESSAGE,
	HAS_ERROR,
	JOIN_ROOM_STATUS
}
