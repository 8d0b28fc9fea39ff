/*
 * Announces a level-up. From a list of reached levels it handles the first, showing its ruby
 * reward, notifying the level-up progress and song managers, and listing the songs that level
 * unlocks. The level label, analytics user properties and the stored song list come from the
 * profile's current level instead. Closing opens the reward popup or the music-unlock popup with
 * that list, depending on the shared reward flag, or nothing if the level unlocks no songs.
 */
using System.Collections.Generic;
using Evvezo.PianoChallenge;
using UnityEngine;

public class PopUpLevelUpScene : SSController
{
    [SerializeField] private UILabel lblLevel;
    [SerializeField] private UILabel lblRuby;
    [SerializeField] private UILabel lblLevelUnlock;
    [SerializeField] private SongItemViewLite songItemView;
    [SerializeField] private Transform grid;

    [SerializeField] private UILabel lbUnlockInstrument;
    [SerializeField] private GameObject objInstrument;

    private int bonusDiamonds = 1;

    private bool onsetFinish;
    public override void OnSet(object data)
    {
        SingletonMono<AudioEffect>.Instance.PlaySound(SingletonMono<AudioEffect>.Instance.levelUpSound);
        levelUps = data as List<int>;
        // A null or empty list closes the scene before any reward or unlock work is done.
        if (levelUps == null || levelUps.Count <= 0)
        {
            SingletonMono<SceneManager>.Instance.CloseScene();
            return;
        }
        int diamondBonus = SingletonMono<GameManager>.Instance.configUserLevel.GetConfigUserByLevel(levelUps[0]).RewardRuby;
        lblRuby.text = "+" + diamondBonus;

        LevelUpProgress.Instance.OnLevelUp(levelUps[0]);

        SongDataModel newUnlockPremiumSong = SongManager.Instance.OnLevelUp(levelUps[0]);

        newUnlockPremiumSong = null;

        SetSongListUnlock(levelUps[0], newUnlockPremiumSong);

        // The cast does not copy, so removing the handled level changes the list object the caller
        // passed in.
        levelUps.RemoveAt(0);

        int userLevel = SingletonMono<ProfileHelper>.Instance.GetUserLevel();
        //Log for firebase user Property
        SingletonMono<FireBaseMessInit>.Instance.SetUserProperty("Level", userLevel.ToString());
        SingletonMono<FireBaseMessInit>.Instance.SetUserProperty("lvl", userLevel.ToString());

        lblLevel.text = userLevel.ToString();

        listSongdata = SingletonMono<GameManager>.Instance.StoreData.GetSongDataModelByLevel(userLevel);

        if (listSongdata != null && listSongdata.Count > 0 && listSongdata[0] != null)
        {
            // Only when the current level has songs: levels 6, 12 and 21 keep the instrument
            // object visible, and every other level hides it.
            switch (userLevel)
            {
                case 12:
                case 6:
                case 21:
                    break;
                default:
                    objInstrument.SetActive(false);
                    break;
            }
        }

        onsetFinish = true;
    }

    private void SetSongListUnlock(int level, SongDataModel premiumSong)
    {
        List<SongDataModel> models = SingletonMono<GameManager>.Instance.StoreData.GetSongDataModelByLevel(level);
        if ((models == null || models.Count == 0) && premiumSong == null)
        {
            lblLevelUnlock.gameObject.SetActive(false);
            return;
        }
        // The label shows the song count, e.g. "x3" for three songs.
        lblLevelUnlock.gameObject.SetActive(true);
        lblLevelUnlock.text = "x" + models.Count;
        for (int i = 0; i < models.Count; i++)
        {
            SongItemViewLite songItem = Instantiate(songItemView);
            songItem.transform.SetParent(grid);
            // SetParent keeps world scale by default, so local scale is reset to match the grid.
            songItem.transform.localScale = new Vector3(1, 1, 1);
            songItem.OnSongSelected += OnSongItemClicked;
            songItem.SetSong(models[i], 0);
        }

        if (premiumSong != null)
        {
            SongItemViewLite songItem = Instantiate(songItemView);
            songItem.transform.SetParent(grid);
            songItem.transform.localScale = new Vector3(1, 1, 1);
            songItem.OnSongSelected += OnSongItemClicked;
            // Regular songs are shown with 0 play times; the premium entry shows how many plays it
            // has left.
            int playTimesRemaining = SongManager.Instance.PlayTimesRemaining(premiumSong);
            songItem.SetSong(premiumSong, playTimesRemaining);
        }
    }

    private void OnSongItemClicked(SongDataModel song)
    {
        BattleManager.Instance.goingToBattle = false;
        SongManager.Instance.TryToPlay(song, ProjectConstants.Scenes.LevelUpPopUp.ToString());
    }

    private List<SongDataModel> listSongdata;

    private List<int> levelUps;

    public void ClosePopUpLevel()
    {
        SingletonMono<SceneManager>.Instance.CloseScene();
        if (listSongdata == null || listSongdata.Count <= 0)
        {
            return;
        }

        // The reward popup in turn forwards the same list to the music-unlock popup when it
        // closes.
        if (Static.rewardLevelUp) 
        {
            SingletonMono<SceneManager>.Instance.OpenPopup(ProjectConstants.Scenes.LevelUpRewardPopUp, listSongdata);
        }
        else
        {
            SingletonMono<SceneManager>.Instance.OpenPopup(ProjectConstants.Scenes.PopupMusicUnlock, listSongdata);
        }
    }
    public override void OnKeyBack()
    {
        ClosePopUpLevel();
    }
}
