namespace Brasanix
{
    /// <summary>
    /// An audio file on the device that the player imports.
    /// </summary>
    public class LocalSong
    {
        public string title;
        public string path;
    }
}
