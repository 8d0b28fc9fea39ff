/*
 * Plays the level-up sound and fills a grid with one selectable item per song in the list it is
 * given; a null or empty list leaves the grid empty. Choosing an item tries to play that song, and
 * closing only closes this scene.
 */
using System.Collections.Generic;
using Evvezo.PianoChallenge;
using UnityEngine;

public class PopUpMusicUnlock : SSController
{
    [SerializeField] private SongItemViewLite songItemView;
    [SerializeField] private Transform grid;
   
    private int bonusDiamonds = 1;

    private bool onsetFinish;
    public override void OnSet(object data)
    {
        SingletonMono<AudioEffect>.Instance.PlaySound(SingletonMono<AudioEffect>.Instance.levelUpSound);
        listSongdata = data as List<SongDataModel>;
        SetSongListUnlock();
    }

    private void SetSongListUnlock()
    {
        if (listSongdata == null || listSongdata.Count == 0)
        {
            return;
        }
        for (int i = 0; i < listSongdata.Count; i++)
        {
            SongItemViewLite songItem = Instantiate(songItemView);
            songItem.transform.SetParent(grid);
            // Reparenting keeps world scale, so local scale is reset to 1 to fit the grid.
            songItem.transform.localScale = new Vector3(1, 1, 1);
            songItem.OnSongSelected += OnSongItemClicked;
            songItem.SetSong(listSongdata[i], 0);
        }
    }

    private void OnSongItemClicked(SongDataModel song)
    {
        // Battle mode is turned off before the song is tried, passing the level-up popup's scene
        // name.
        BattleManager.Instance.goingToBattle = false;
        SongManager.Instance.TryToPlay(song, ProjectConstants.Scenes.LevelUpPopUp.ToString());
    }

    private List<SongDataModel> listSongdata;

    private List<int> levelUps;

    public void ClosePopUpMusic()
    {
        SingletonMono<SceneManager>.Instance.CloseScene();
    }
    public override void OnKeyBack()
    {
        ClosePopUpMusic();
    }
}
