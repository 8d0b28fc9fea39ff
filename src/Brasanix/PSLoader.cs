/*
 * Runs the native note analysis on a local song and shows its progress. OnSet starts note_analyze,
 * writing to the note file named after the song title. Update then polls note_analysisProgress
 * every frame until it reports an error or completion, and then stops polling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using Evvezo.Utils;
using Evvezo.PianoChallenge;

namespace Brasanix
{
    public class PSLoader : SSController
    {
        [DllImport("AudioPlugin", EntryPoint = "note_analyze")]
        private static extern void note_analyze(string fileIn, string fileOut);
        [DllImport("AudioPlugin", EntryPoint = "note_analysisProgress")]
        private static extern float note_analysisProgress();

        [SerializeField]
        private UIProgressBar progress;
        [SerializeField]
        private UILabel percentText;
        [SerializeField]
        private UILabel songTitle;
        [SerializeField]
        private GameObject errorMessage;

        private int percentage;
        private bool analyzing;
        private LocalSong song;

        public override void OnSet(object data)
        {
            song = data as LocalSong;
            progress.value = 0;
            percentText.text = "0%";
            songTitle.text = song.title;
            errorMessage.SetActive(false);
            progress.gameObject.SetActive(true);
            note_analyze(song.path, PSSongManager.NoteFile(song.title));
            analyzing = true;
        }

        void Update()
        {
            if(!analyzing) {
                return;
            }

            // The plugin returns a fraction from 0 to 1. A negative value means failure; a value
            // above 1 means done, so the song is registered and the scene closes.
            float percent = note_analysisProgress();
            if(percent < 0) { // error
                errorMessage.SetActive(true);
                progress.gameObject.SetActive(false);
                analyzing = false;

            } else if(percent > 1) { // success
                AnalyticsHelper.Instance.LogUploadAnalyzed();
                PSSongManager.Instance.AddSong(song);
                SceneManager.Instance.CloseScene();
                analyzing = false;

            } else { // calculating
                progress.value = percent;
                // The label is only rewritten when the whole percent changes, so 0.374 and 0.379
                // both stay at 37%.
                int roundPercent = (int)(percent * 100);
                if(percentage != roundPercent) {
                    percentage = roundPercent;
                    percentText.text = percentage.ToString() + "%";
                }
            }
        }
    }
}
