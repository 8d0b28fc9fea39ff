/*
 * Home panels; each value indexes GroupHomeSceneManager's panel list, so order matters.
 */
namespace Evvezo.PianoChallenge
{
    public enum GroupHomeSceneType
    {
        Home,
        BattleHome,
        SettingUI
    }
}
