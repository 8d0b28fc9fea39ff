/// <summary>
/// Error codes the game server answers with (M_S_HasError.error_code).
/// </summary>
public enum ResultCode
{
	NEED_UPDATE = -130,
	ROOM_FULL = -110,
	NOT_FOUND = -102
}
