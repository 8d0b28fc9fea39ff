/// <summary>
/// The state sent with the local player's sync data (SyncMeData.status).
/// </summary>
public enum game_status
{
	none = 0
}
