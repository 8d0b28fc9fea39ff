/*
 * Shows the reward unlocked by a level-up, an instrument or a theme as chosen by the shared
 * Static.rewardType, with its picture and a sound. On close it passes the song list it was given
 * on to the music-unlock popup. Any other reward type leaves the popup's layout untouched.
 */
using System.Collections.Generic;
using Evvezo.PianoChallenge;
using UnityEngine;

public class LevelUpRewardPopUp : SSController
{
    [SerializeField] private UILabel lbTitle;
    [SerializeField] private UILabel lbInstrumentName;
    [SerializeField] private UI2DSprite sprInstrument;
    [SerializeField] private UI2DSprite sprTheme;

    [SerializeField] private AudioClip magical;

    
    private string spriteName;

    public override void OnSet(object data)
    {
        listSongdata = (data as List<SongDataModel>);
        // Clearing the shared flag means the level-up popup's close goes straight to the
        // music-unlock popup until something sets it again.
        Static.rewardLevelUp = false;
        if (Static.rewardType == "Instrument")
        {
            lbTitle.text = Localization.Get("new_instrument");
            sprTheme.enabled = false;
            sprInstrument.enabled = true;
            lbInstrumentName.enabled = true;
            
            lbInstrumentName.text = Static.itemRewardID;
            
            Static.showStyles = "Instrument";

            // Image and demo clip are both looked up by the reward ID; a missing sprite keeps what
            // the widget already shows, and a missing clip plays nothing.
            Sprite rewardSprite = Resources.Load<Sprite>("InstrumentImage/" + Static.itemRewardID);

            if (rewardSprite != null)
            {
                sprInstrument.sprite2D = rewardSprite;
            }

            magical = Resources.Load<AudioClip>("InstrumentDemo/" + Static.itemRewardID);

            if(magical!=null)
            {
                SingletonMono<AudioEffect>.Instance.PlaySound(magical, 1);
            }
             
        }
       
        else if(Static.rewardType == "Theme")
        {
            lbTitle.text = Localization.Get("new_theme_unlock");
            sprTheme.enabled = true;
            sprInstrument.enabled = false;
            lbInstrumentName.enabled = false;

            Static.showStyles = "Theme";

            Sprite rewardSprite = Resources.Load<Sprite>("ImageBackground/thumb/" + Static.itemRewardID);

            if (rewardSprite != null)
            {
                sprTheme.sprite2D = rewardSprite;
            }

            // Themes use one fixed clip rather than one per item, and loading replaces the
            // serialized clip.
            magical = Resources.Load<AudioClip>("InstrumentDemo/Magical02");

            if (magical != null)
            {
                SingletonMono<AudioEffect>.Instance.PlaySound(magical, 1);
            }
        }
        else
        {
            return;
        }
    }



    private List<SongDataModel> listSongdata;
    public void ClosePopUpLevelUpReward()
    {
        // This popup closes before the next opens, and the same song list is handed along.
        SingletonMono<SceneManager>.Instance.CloseScene();
        SingletonMono<SceneManager>.Instance.OpenPopup(ProjectConstants.Scenes.PopupMusicUnlock, listSongdata);
    }
    public override void OnKeyBack()
    {
        ClosePopUpLevelUpReward();
    }
}
