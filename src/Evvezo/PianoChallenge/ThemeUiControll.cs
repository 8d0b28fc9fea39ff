using UnityEngine;

namespace Evvezo.PianoChallenge
{
    /// <summary>
    /// Plays the slide-in animation when enabled and, while enabled, the slide-out animation on any
    /// home panel change reported by GroupHomeSceneManager.
    /// </summary>
    public class ThemeUiControll : MonoBehaviour
    {
        // anim 
        //  show : show to left
        //  hide : hide to right
        public void OnEnable()
        {

            Animator a = GetComponent<Animator>();
            if (SingletonMono<GroupHomeSceneManager>.Instance.lastPanel == GroupHomeSceneType.SettingUI)
            {
                a.SetTrigger("showtoleft");
            }
            else
            {
                a.SetTrigger("showtoleft");
            }

            // Removing before adding keeps exactly one handler across repeated enables, so one
            // panel change never fires the hide trigger twice.
            SingletonMono<GroupHomeSceneManager>.Instance.onPanelChange -= new System.Action<GroupHomeSceneType>(OnSceneChange);
            SingletonMono<GroupHomeSceneManager>.Instance.onPanelChange += new System.Action<GroupHomeSceneType>(OnSceneChange);
        }

        public void OnDisable()
        {
            SingletonMono<GroupHomeSceneManager>.Instance.onPanelChange -= new System.Action<GroupHomeSceneType>(OnSceneChange);
        }

        private void OnSceneChange(GroupHomeSceneType panel)
        {

            Animator a = GetComponent<Animator>();
            if (panel == GroupHomeSceneType.SettingUI)
            {
                a.SetTrigger("hidetoright");

            }
            else
            {
                a.SetTrigger("hidetoright");

            }

        }


    }
}
