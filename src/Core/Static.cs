/// <summary>
/// Values shared between scenes for the current session.
/// </summary>
public static class Static
{
    public static int indexNextSong;
    public static int countPSContinuePopup;
    public static int numberOfGift;
    public static bool playWithInstrument;
    public static string idInstrument;
    public static bool playWithTheme;
    public static int idTheme;
    public static bool rewardLevelUp;
    public static string rewardType;
    public static string itemRewardID;
    public static string showStyles;
}
