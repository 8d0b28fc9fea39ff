/*
 * Screen controller that hands the PSSongInfo it receives in OnSet to the gameplay component to
 * start.
 */
using UnityEngine;
using UnityEngine.UI;
using Evvezo.Utils;
using Evvezo.PianoChallenge;

namespace Brasanix
{
    public class PSGameplayController : SSController
    {
        [SerializeField]
        private PSGameplay gameplay;

        public override void OnSet(object data)
        {
            gameplay.StartSong(data as PSSongInfo);
        }
    }
}
