/*
 * Names the scenes and popups that SceneManager opens, and the instruments.
 */
namespace Evvezo.PianoChallenge
{
    public class ProjectConstants
    {
        /// <summary>
        /// SceneManager loads each scene's prefab from Resources at "Scenes/" plus the member's
        /// name, so renaming a member changes the path it loads.
        /// </summary>
        public enum Scenes
        {
            HomeUI,
            MainGame,
            PSResultUI,
            PSContinuePopup,
            IAP,
            JoinRoom,
            BattleLobbyFriends,
            MessageDialog,
            MessageDialogInputPin,
            MessageInviteFriends,
            LevelUpPopUp,
            LevelUpRewardPopUp,
            PopupMusicUnlock,
            PopupComeBack,
            PopupNoCoin,
            PopupUnlockItemStage,
            PopupUnlockStage
        }

        public enum Instruments
        {
            Vibraphone,
            Harmonica
        }
    }
}
