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

            Animator animator = GetComponent<Animator>();
            if (SingletonMono<GroupHomeSceneManager>.Instance.lastPanel == GroupHomeSceneType.SettingUI)
            {
                animator.SetTrigger("showtoleft");
            }
            else
            {
                animator.SetTrigger("showtoleft");
            }

            // Removing before adding keeps exactly one handler across repeated enables, so one
            // panel change never fires the hide trigger twice.
            SingletonMono<GroupHomeSceneManager>.Instance.onPanelChange -= OnSceneChange;
            SingletonMono<GroupHomeSceneManager>.Instance.onPanelChange += OnSceneChange;
        }

        public void OnDisable()
        {
            SingletonMono<GroupHomeSceneManager>.Instance.onPanelChange -= OnSceneChange;
        }

        private void OnSceneChange(GroupHomeSceneType panel)
        {

            Animator animator = GetComponent<Animator>();
            if (panel == GroupHomeSceneType.SettingUI)
            {
                animator.SetTrigger("hidetoright");

            }
            else
            {
                animator.SetTrigger("hidetoright");

            }

        }


    }
}
