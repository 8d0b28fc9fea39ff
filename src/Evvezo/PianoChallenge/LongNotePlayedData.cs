/*
 * Mutable per-touch record for a long note: touch and first-note timestamps, a played-note index
 * starting at -1, and release and scored flags.
 */
using UnityEngine;

namespace Evvezo.PianoChallenge {
	public class LongNotePlayedData {
		public float timeStampBeginTouch;
		public float timeStartPlayFirstNote;
		public float timeStampOfFirstNote;
		public int noteDataPlayedIndex = -1;
		public bool touchRelease;
		public bool isScored = false;
	}
}
