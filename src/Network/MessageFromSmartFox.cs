/// <summary>
/// The kinds of chat request, sent as the type field on the chat connection.
/// </summary>
public enum MessageFromSmartFox
{
	CONNECT,
	JOIN_ROOM,
	LEAVE_ROOM,
	CHAT_PUBLIC,
	CHAT_PRIVATE,
	EVENT_TYPE,
	JOIN_PARTY,
	LEAVE_PARTY
}
