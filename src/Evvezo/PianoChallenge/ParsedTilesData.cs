/*
 * Serializable holder pairing a version number with a list of TileData entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evvezo.PianoChallenge {
	[Serializable]
	public class ParsedTilesData {
		public int version;
		public List<TileData> listTiles;
	}
}
