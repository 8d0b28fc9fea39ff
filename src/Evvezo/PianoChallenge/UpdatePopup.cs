/*
 * Popup that offers an app update. When the configured prompt equals "mandatory", the continue
 * button is hidden and a different instruction is shown, leaving only the store button. The action
 * passed to OnSet runs after the popup closes on continue.
 */
using UnityEngine;

namespace Evvezo.PianoChallenge
{
    public class UpdatePopup : SSController
    {
        [SerializeField]
        private GameObject continueButton;

        [SerializeField]
        private UILabel instruction;

        private const string STORE_LINK = "https://play.google.com/store/apps/details?id=com.example.pianoapp";

        private System.Action onContinue;

        public override void OnSet(object data)
        {
            // If data is not an Action, onContinue is null and Continue only closes the scene.
            onContinue = data as System.Action;
            string text = SingletonMono<GameManager>.Instance.GameConfigs.updatePrompt;
            continueButton.SetActive(text != "mandatory");
            instruction.text = text != "mandatory" ? Localization.Get("355") : Localization.Get("356");
        }

        public void Continue()
        {
            SingletonMono<SceneManager>.Instance.CloseScene();
            if (onContinue != null)
            {
                onContinue();
            }
        }

        public void GotoStore()
        {
            Application.OpenURL(STORE_LINK);
        }
    }
}
