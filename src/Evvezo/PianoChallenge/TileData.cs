using System;

namespace Evvezo.PianoChallenge
{
	/// <summary>
	/// One tile of a parsed tile list (ParsedTilesData.listTiles); nothing here reads its contents.
	/// </summary>
	[Serializable]
	public class TileData
	{
	}
}
