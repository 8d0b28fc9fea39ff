namespace Brasanix
{
    /// <summary>
    /// A song to play: a bundled one (audio in Resources at mp3File) or an imported one (audio at
    /// MusicFile).
    /// </summary>
    public class PSSongInfo
    {
        public string title;
        public bool imported;
        public string MusicFile;
        public string mp3File;
    }
}
