/// <summary>
/// A player's state in a room (ServerPlayerView.game_status).
/// </summary>
public enum GameStatus
{
	NOT_READY = 0,
	Drop = 1
}
