/// <summary>
/// The kinds of message that the message bus routes to handlers.
/// </summary>
public enum MessageBusType
{
    Evt_Room_Join_Status,
    OnPlusExp,
    OnForceLevel,
    UserPlayRecordChanged
}
