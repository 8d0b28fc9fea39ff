namespace Brasanix
{
    /// <summary>
    /// A song's tiles: its tempo and its notes in time order.
    /// </summary>
    public class PSSong
    {
        public float bpm;
        public Note[] notes;

        public class Note
        {
            public float timeMs;
            public float durationMs;
        }
    }
}
