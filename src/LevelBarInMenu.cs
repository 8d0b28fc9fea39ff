/*
 * Keeps a menu level bar in step with the player's level and experience. While enabled it listens
 * on the message bus, where level-forcing and play-record messages redraw the bar at once and
 * experience gains first play an animation and redraw when it ends. Each redraw reads level and
 * total experience from the profile and that level's config entry.
 */
using System;
using Evvezo.PianoChallenge;
using Evvezo.Utils.MessageBus;
using DG.Tweening;
using UnityEngine;


public class LevelBarInMenu : MonoBehaviour {
    [SerializeField] private UISlider lvProgress;
    [SerializeField] private UILabel lblLevel;
    [SerializeField] private Animator animPlusExp;

    private void OnEnable()
    {
        // The same delegates are removed in OnDisable, so a disabled bar receives no messages.
        SingletonMono<MessageBus>.Instance.Subscribe(MessageBusType.OnPlusExp, PlayAnimExpPlus);
        SingletonMono<MessageBus>.Instance.Subscribe(MessageBusType.OnForceLevel, RefeshInfo);
        SingletonMono<MessageBus>.Instance.Subscribe(MessageBusType.UserPlayRecordChanged, RefeshInfo);

        RefeshInfo();
    }

    private void RefeshInfo(Message mgs)
    {
        RefeshInfo();
    }
    
    private void RefeshInfo()
    {
        int userLvl = SingletonMono<ProfileHelper>.Instance.GetUserLevel();
        int totalExp = SingletonMono<ProfileHelper>.Instance.GetUserTotalExp();

        // Any exception here is caught and ignored, so the bar and label keep their previous
        // values.
        try
        {
            ConfigUserLevelItem lvConfig = SingletonMono<GameManager>.Instance.configUserLevel.GetConfigUserByLevel(userLvl);
            int commonExp = lvConfig.ExpNeedtoNextLevel;
            if (commonExp > 0)
            {
                // For example, total 125, EXPInTotal 100 and ExpNeedtoNextLevel 50 give
                // (125-100)/50 = 0.5; results below 0 are clamped, and a non-positive requirement
                // shows an empty bar.
                float progress = (float)(totalExp - lvConfig.EXPInTotal) / commonExp;
                progress = progress < 0 ? 0 : progress;
                lvProgress.value = progress;
                lblLevel.text = userLvl.ToString();
            }
            else
            {
                lvProgress.value = 0;
                lblLevel.text = userLvl.ToString();
            }
        }
        catch (Exception) { }
    }

    private void OnDisable()
    {
        SingletonMono<MessageBus>.Instance.Unsubscribe(MessageBusType.OnPlusExp, PlayAnimExpPlus);
        SingletonMono<MessageBus>.Instance.Unsubscribe(MessageBusType.OnForceLevel, RefeshInfo);
        SingletonMono<MessageBus>.Instance.Unsubscribe(MessageBusType.UserPlayRecordChanged, RefeshInfo);
    }

    private void PlayAnimExpPlus(Message msg)
    {
        // The payload is unboxed as an int; the tween counts a local value up to it over 0.5 s and
        // acts only as a timer, with an extra 0.5 s delay when nothing was gained.
        int wonExp = (int)(msg.data);
        animPlusExp.SetTrigger("default");
        int animatingScore = 0;

        float delay = 0;
        if (wonExp == 0)
        {
            delay = 0.5f;
        }
        DOTween.To(() => animatingScore, x => animatingScore = x, wonExp, 0.5f).OnUpdate(delegate
        {
        }).SetDelay(delay).OnComplete(delegate
        {
            animPlusExp.SetTrigger("PlayAnim");
            RefeshInfo();
        }).Play();
    }

    void Update () {

    }
}
