namespace Evvezo.PianoChallenge
{
    /// <summary>
    /// One promoted game of the exit screen.
    /// </summary>
    public class CrossDataModel
    {
        public string storeID;
        public string packageName;
        public string gameName;
        public string urlDownload;
        public string pathBannerExit;
        public int RubyReward;
    }
}
