/*
 * Button handlers for one song entry on the home screen. The buy and play handlers read the
 * SongItemView on the same GameObject and pass its Model to SongManager, and every play request is
 * tagged with the Home scene name. The theme handler saves the chosen theme before it asks to
 * play. If no SongItemView is attached, the buy and play handlers do nothing.
 */
using UnityEngine;
using Evvezo.Utils;

namespace Evvezo.PianoChallenge
{
    public class SongItemViewHome : MonoBehaviour
    {
        public int idInstrument;
        public int idTheme;

        public void OnTryToBuySong()
        {
            var song = GetComponent<SongItemView>();
            if (song != null)
            {
                // The callback runs after the purchase attempt. It first redraws the entry, then
                // starts play right away only when pricePrimary is below zero; otherwise the user
                // must tap again to play.
                SongManager.Instance.TryToBuy(song.Model, "SongList Premium", () =>
                {
                    song.RefreshItemView();

                    if(song.Model.pricePrimary < 0)
                    {
                        SongManager.Instance.TryToPlay(song.Model, GroupHomeSceneType.Home.ToString());
                    }
                });
            }
        }

        public void OnTryToPlay()
        {
            var song = GetComponent<SongItemView>();
            if (song != null)
            {
                SongManager.Instance.TryToPlay(song.Model, GroupHomeSceneType.Home.ToString());
            }
        }

        public void PlaySongWithInstrument()
        {
            OnTryToPlay();
        }

        public void PlaySongWithTheme()
        {
            // The flag and the saved background index are set before OnTryToPlay, so they are
            // already stored when play is requested.
            Static.playWithTheme = true;
            PlayerPrefs.SetInt("indexBackGroundGamePlay", idTheme);
            OnTryToPlay();
        }

        public void ShowIAP()
        {
            AnalyticsHelper.Instance.LogIapOpen("Menu Bar");
            SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.IAP, null);
        }
    }
}
