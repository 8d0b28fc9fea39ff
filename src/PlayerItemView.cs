/*
 * Fills one player row from a ServerPlayerView with the name, the opacity, a ready or waiting
 * icon, an avatar and a win or lose medal, and hides the row when the player is null. InitUI is
 * the entry point. DownloadFacebookAvatar may swap the avatar later from a download callback.
 */
using System;
using UnityEngine;
using Evvezo.PianoChallenge;

public class PlayerItemView : MonoBehaviour
{
    [SerializeField]
    private UILabel playerName;
    [SerializeField]
    private UITexture avatarSprite;

    [SerializeField]
    private Texture defaultAvatar;
    [SerializeField]
    private Texture defaultAvatar_me;
    [SerializeField]
    private GameObject winMedal;
    [SerializeField]
    private GameObject loseMedal;
    [SerializeField]
    private GameObject checkIcon;
    [SerializeField]
    private GameObject wait;

    bool isMe;

    public void InitUI(ServerPlayerView player, bool _isMe)
    {
        isMe = _isMe;

        if(player != null)
        {
            // Dropped players are drawn at 0.3 alpha and every other status at full opacity.
            float _alpha = (player.game_status != (int)GameStatus.Drop) ? 1.0f : 0.3f;
            gameObject.GetComponent<UIWidget>().alpha = _alpha;

            // The default avatar replaces any texture left from an earlier call before a new
            // download starts.
            if (isMe)
            {
                avatarSprite.mainTexture = defaultAvatar_me;
            }
            else
            {
                avatarSprite.mainTexture = defaultAvatar;
            }

            gameObject.SetActive(true);

            playerName.text = player.user_name;
            // Only NOT_READY shows the wait icon, so every other status, Drop included, shows the
            // check icon.
            if (player.game_status == (int)GameStatus.NOT_READY)
            {
                checkIcon.SetActive(false);
                wait.SetActive(true);
            }
            else
            {
                wait.SetActive(false);
                checkIcon.SetActive(true);
            }

            // Ids containing "UserId_" keep the default avatar.
            if (!player.user_id.Contains("UserId_"))
            {
                DownloadFacebookAvatar(player.user_id);
            }

            // When the row's sid matches the local session, the rating comes from the local
            // profile instead of the server record. A rating of exactly 0 shows the lose medal.
            if (AvNetworkManager.instance.SID == player.sid)
            {
                winMedal.SetActive(ProfileHelper.Instance.BattleRating > 0);
                loseMedal.SetActive(ProfileHelper.Instance.BattleRating <= 0);
            }
            else
            {
                winMedal.SetActive(player.battleRating > 0);
                loseMedal.SetActive(player.battleRating <= 0);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void DownloadFacebookAvatar(string id)
    {
        string url = "http://graph.facebook.com/" + id + "/picture?type=normal";
        // A null texture in the callback leaves the default avatar in place.
        Singleton<ResourceLoaderManager>.Instance.DownLoadTexture(url, (Texture2D texture) =>
        {
            if (texture != null)
            {
                avatarSprite.mainTexture = texture;
            }
        });
    }
}
