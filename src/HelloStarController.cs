/*
 * Runs a home screen where a heart counter grows over time and by taps, and diamonds buy character
 * and stage level-ups that unlock performers, dancers, stereos, lamps, pianos and backgrounds.
 * Heart totals, levels and upgrade costs come from the HelloStarManager singleton, while unlock
 * progress is kept both in PlayerPrefs and in the currentChar, maxCurrentChar, currentStereo and
 * currentLamp fields. Start builds the scene through InitUI, and OnEnable refreshes the boost and
 * upgrade buttons each time the panel appears. An upgrade click asks the manager to level up, then
 * checks unlock thresholds; a new unlock fills listPosVfxUnlock and opens a popup whose yes
 * callback activates the item and later plays effects at those positions. Timers are started by
 * method name through Invoke and InvokeRepeating, so renaming those methods breaks them without a
 * compile error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evvezo.PianoChallenge;
using Evvezo.Utils;
using DG.Tweening;

public class HelloStarController : MonoBehaviour {
    [SerializeField] private UILabel lbHeart;
    [SerializeField] private UILabel lbUpgradeCharValue;
    [SerializeField] private UILabel lbUpgradeStageValue;
    [SerializeField] private GameObject prefapCoin;
    [SerializeField] private GameObject prefapHeart;
    [SerializeField] private GameObject prefapHeartInGame;
    [SerializeField] private GameObject bgPanel;
    [SerializeField] private Transform posShowHeartPrefap;
    [SerializeField] private Transform posAutoHeart;
    [SerializeField] private Transform posHeartInGame;
    [SerializeField] private UI2DSprite sprBGHelloStar;
    [SerializeField] private UI2DSprite sprNextStage;
    [SerializeField] private UILabel lbLevelChar;
    [SerializeField] private UILabel lbLevelStage;
    [SerializeField] private UILabel lbNextIndexSong;
    [SerializeField] private UIProgressBar progressLvChar;
    [SerializeField] private UIProgressBar progressLvStage;
    [SerializeField] private GameObject stereoVfx;
    [SerializeField] private GameObject prefapVfxUnlockItemStage;
    [SerializeField] private GameObject prefapTextRun;
    [SerializeField] private GameObject prefapPigBonus;
    [SerializeField] private AudioClip girlWow;
    [SerializeField] private AudioClip boyWow;
    [SerializeField] private AudioClip fireWork;
    [SerializeField] private AudioClip clapping;
    [SerializeField] private AudioClip upgrade;
    [SerializeField] private AudioSource musicBG;
    [SerializeField] private tweenShine tweenShine;
    [SerializeField] private Shake shakeCamera;
    [SerializeField] private ParticleSystem vfxDollar;
    [SerializeField] private ParticleSystem vfxConfetti;
    [SerializeField] private ParticleSystem vfxGoldDrop;
    [SerializeField] private UILabel lbNumberBoost;
    [SerializeField] private GameObject objFreeBoost;
    [SerializeField] private GameObject objAdsBoost;
    [SerializeField] private TutorialManager tutorial;
    [SerializeField] private GameObject btnUpChar;
    [SerializeField] private GameObject btnUpStage;
    [SerializeField] private Animator animatorHeart;
    [SerializeField] private TweenScale tweenScalePlay;
    public UIProgressBar progressStage;
    public ParticleSystem vfxHeart;
    public TweenScale tweenHeartScale;
    public List<Sprite> listBGHello = new List<Sprite>();
    public List<Sprite> listIconStage = new List<Sprite>();
    public List<GameObject> listStickMan = new List<GameObject>();
    [SerializeField] private List<ParticleSystem> listConfettiClick;
    [SerializeField] private List<GameObject> listStereo;
    [SerializeField] private List<GameObject> listLamp;
    [SerializeField] private List<GameObject> listDancer;
    [SerializeField] private List<GameObject> listPiano;

    /// <summary>
    /// Set in OnEnable and cleared in OnDisable; while false, ShowHeartAddVfx spawns no floating
    /// heart.
    /// </summary>
    private bool canShowHeart;
    /// <summary>
    /// Taps counted toward a ten-tap combo; ResetHeartCount zeroes it two seconds after the last
    /// tap, and taps are not counted while a combo effect is playing.
    /// </summary>
    private int spamHeartCount;
    /// <summary>
    /// Number of combos reached so far; ShowVfxClickBoostHeart picks its effect tier from it and
    /// resets it to 0 after the largest tier.
    /// </summary>
    private int comboSpamHeart;
    /// <summary>
    /// Positions where unlock effects will play, filled just before an unlock popup opens and read
    /// when its yes callback fires. Each unlock check clears it first, so when several popups open
    /// in one call, the last one's positions are the ones kept.
    /// </summary>
    private List<Transform> listPosVfxUnlock = new List<Transform>();
    private bool isShowingVfxClick;
    /// <summary>
    /// Handle to the pending ResetHeartCount so each tap can cancel it and restart the two-second
    /// window.
    /// </summary>
    private Coroutine lastCoroutine;
    private bool canShowStereo = true;
    /// <summary>
    /// -1 means no stereo unlocked yet, matching the -1 default FirstTimeShowStereo passes to
    /// PlayerPrefs.
    /// </summary>
    private int currentStereo = -1;
    private int currentLamp = -1;

    /// <summary>
    /// Index of the performer on show; -1 until FirstTimeShowChar loads the saved value.
    /// </summary>
    [HideInInspector] public int currentChar = -1;
    /// <summary>
    /// Highest performer index ever unlocked. It differs from currentChar because SelectNewChar can
    /// switch back to a lower one, and ShowChar compares new unlocks against this value.
    /// </summary>
    [HideInInspector] public int maxCurrentChar;
    /// <summary>
    /// Set by CallBoostHeart; this class only sets it. While true, a second boost is refused and
    /// ShowHeartValue animates the counter instead of setting it.
    /// </summary>
    [HideInInspector] public bool isBoosting;

    /// <summary>
    /// PlayerPrefs keys for saved progress; changing a string loses what players already saved
    /// under it.
    /// </summary>
    string keyCurrentCharIndex = "keyCurrentCharIndex";
    string keyCurrentStereoIndex = "keyCurrentStereoIndex";
    string keyCurrentLampIndex = "keyCurrentLampIndex";
    string keyMaxCurrentCharIndex = "keyMaxCurrentCharIndex";
    string keyCurrentPianoIndex = "keyCurrentPianoUnlock";

    /// <summary>
    /// Registers this controller with the manager only if none is registered yet, so an earlier
    /// instance keeps the slot.
    /// </summary>
    void Start() {
        if (SingletonMono<HelloStarManager>.instance.helloStarControler == null) {
            SingletonMono<HelloStarManager>.instance.helloStarControler = this;
        }

        InitUI();
        // The heart timers start at launch only when the "firstTutorialShow" flag was saved above
        // 0. Otherwise they start on the first tap or play, in SpamHeart or PlayNextSong.
        var isNeedTutorial = PlayerPrefs.GetInt("firstTutorialShow", 0) > 0;
        if (isNeedTutorial) {
            InvokeRepeating("ShowHeartValue", 1.0f, 2.0f);
            InvokeRepeating("ShowHeartIngame", 4.0f, 2.0f);
        }

        // Delayed by one second so the comeback popup opens after the scene is built.
        Invoke("CheckUserComeBack", 1f);
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Runs every time the panel is shown, so the boost count, music volume, button state and
    /// next-song label are refreshed on each return to this screen.
    /// </summary>
    private void OnEnable() {
        canShowHeart = true;
        ShowNumberBoost();
        SetMusicBG(0.65f);
        SingletonMono<HelloStarManager>.instance.StopBoostHeart();

        // Delayed 0.2 seconds rather than run at once, so the button check happens shortly after
        // the panel is shown.
        Invoke("CheckStatusUpgradeButton", 0.2f);
        // The label is one-based: an indexNextSong of 0 shows "1".
        lbNextIndexSong.text = (Static.indexNextSong + 1).ToString();
    }

    private void OnDisable() {
        canShowHeart = false;
    }

    /// <summary>
    /// The heart label drops the fraction, so 12.9 hearts shows as 12. The FirstTimeShow steps
    /// restore saved unlocks without popups or effects.
    /// </summary>
    public void InitUI() {
        SetBGHelloStar();
        int intHeart = (int) SingletonMono<HelloStarManager>.instance.currentHeartValue;
        lbHeart.text = intHeart.ToString();
        SetPiano();
        FirstTimeShowDancer();
        FirstTimeShowStereo();
        FirstTimeShowLamp();
        FirstTimeShowChar();
        UpdateProgressChar();
        UpdateProgressStage();
        ShowCurrentCharValue();
        ShowCurrentStageValue();
        ShowIconNextStage();
    }

    /// <summary>
    /// Picks the background for the manager's stage index and clamps to the last sprite: stage 7
    /// with five sprites shows sprite 4. An empty list throws.
    /// </summary>
    public void SetBGHelloStar() {
        int indexStage = SingletonMono<HelloStarManager>.instance.indexStage;
        if (indexStage < listBGHello.Count) {
            sprBGHelloStar.sprite2D = listBGHello[indexStage];
        }
        else {
            sprBGHelloStar.sprite2D = listBGHello[listBGHello.Count -1];
        }
    }

    /// <summary>
    /// Shows exactly one piano: the saved index, or the last piano when the saved index is past the
    /// list.
    /// </summary>
    private void SetPiano() {
        int indexPiano = PlayerPrefs.GetInt(keyCurrentPianoIndex, 0);
        if (indexPiano < listPiano.Count) {
            for (int i = 0; i < listPiano.Count; i++) {
                if (i == indexPiano) {
                    listPiano[i].SetActive(true);
                }
                else {
                    listPiano[i].SetActive(false);
                }
            }
        }
        else {
            for (int i = 0; i < listPiano.Count; i++) {
                listPiano[i].SetActive(false);
            }

            listPiano[listPiano.Count - 1].SetActive(true);
        }
    }

    /// <summary>
    /// Restores both the shown and the highest performer index. A saved index past the list shows
    /// the last performer instead, and nothing is changed if that one is already active.
    /// </summary>
    private void FirstTimeShowChar() {
        maxCurrentChar = PlayerPrefs.GetInt(keyMaxCurrentCharIndex, 0);
        currentChar = PlayerPrefs.GetInt(keyCurrentCharIndex, 0);
        if (currentChar < listStickMan.Count) {
            for (int i = 0; i < listStickMan.Count; i++) {
                listStickMan[i].SetActive(false);
            }

            listStickMan[currentChar].SetActive(true);
        }
        else if (!listStickMan[listStickMan.Count - 1].activeInHierarchy) {
            for (int i = 0; i < listStickMan.Count; i++) {
                listStickMan[i].SetActive(false);
            }

            listStickMan[listStickMan.Count - 1].SetActive(true);
        }
    }

    /// <summary>
    /// Dancer 0 appears at character level 10 and dancer 1 at level 15, here without a popup. The
    /// list must hold at least two entries even though each may be null.
    /// </summary>
    private void FirstTimeShowDancer() {
        if (listDancer[0] != null) {
            if (!listDancer[0].activeInHierarchy && SingletonMono<HelloStarManager>.instance.levelChar >= 10) {
                listDancer[0].SetActive(true);
            }
        }
    
        if (listDancer[1] != null) {
            if (!listDancer[1].activeInHierarchy && SingletonMono<HelloStarManager>.instance.levelChar >= 15) {
                listDancer[1].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Acts only when the saved index is above the one in memory, so calling it again after an
    /// unlock in this session changes nothing. A saved -1 leaves every stereo as it is, and
    /// stereoVfx is switched on together with any stereo shown.
    /// </summary>
    private void FirstTimeShowStereo() {
        int stereoSaved = PlayerPrefs.GetInt(keyCurrentStereoIndex, -1);
        if (stereoSaved > currentStereo) {
            currentStereo = stereoSaved;
            if (currentStereo < listStereo.Count) {
                for (int i = 0; i < listStereo.Count; i++) {
                    listStereo[i].SetActive(false);
                }

                listStereo[currentStereo].SetActive(true);
                stereoVfx.SetActive(true);
            }
            else if (!listStereo[listStereo.Count - 1].activeInHierarchy) {
                for (int i = 0; i < listStereo.Count; i++) {
                    listStereo[i].SetActive(false);
                }

                listStereo[listStereo.Count - 1].SetActive(true);
                stereoVfx.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same restore rule as the stereo: a saved -1 leaves the lamps untouched, and an index past
    /// the list shows the last lamp.
    /// </summary>
    private void FirstTimeShowLamp() {
        int lampSaved = PlayerPrefs.GetInt(keyCurrentLampIndex, -1);
        if (lampSaved > currentLamp) {
            currentLamp = lampSaved;
            if (currentLamp < listLamp.Count) {
                for (int i = 0; i < listLamp.Count; i++) {
                    listLamp[i].SetActive(false);
                }

                listLamp[currentLamp].SetActive(true);
            }
            else if (!listLamp[listLamp.Count - 1].activeInHierarchy) {
                for (int i = 0; i < listLamp.Count; i++) {
                    listLamp[i].SetActive(false);
                }

                listLamp[listLamp.Count - 1].SetActive(true);
            }
        }
    }

    /// <summary>
    /// The bar shows progress inside each block of five levels: level 13 gives 13 % 5 = 3, so 0.6;
    /// level 15 gives 0, an empty bar.
    /// </summary>
    private void UpdateProgressChar() {
        lbLevelChar.text = SingletonMono<HelloStarManager>.instance.levelChar.ToString();
        var modded = SingletonMono<HelloStarManager>.instance.levelChar % 5;
        progressLvChar.value = modded / 5.0f;
    }

    private void UpdateProgressStage() {
        lbLevelStage.text = SingletonMono<HelloStarManager>.instance.levelStage.ToString();
        var modded = SingletonMono<HelloStarManager>.instance.levelStage % 5;
        progressLvStage.value = modded / 5.0f;
    }

    /// <summary>
    /// Rounds the cost to one decimal place: 12.34 becomes 123.4, rounds to 123, then 12.3.
    /// </summary>
    private void ShowCurrentCharValue() {
        var val = Mathf.Round(SingletonMono<HelloStarManager>.instance.currentCharValue * 10.0f) / 10.0f;
        lbUpgradeCharValue.text = val.ToString();
    }

    private void ShowCurrentStageValue() {
        var val = Mathf.Round(SingletonMono<HelloStarManager>.instance.currentStageValue * 10.0f) / 10.0f;
        lbUpgradeStageValue.text = val.ToString();
    }

    /// <summary>
    /// Shows the icon for the stage after the current one, clamped to the last icon when none
    /// follows.
    /// </summary>
    private void ShowIconNextStage() {
        var oldIndex = SingletonMono<HelloStarManager>.instance.indexStage;
        var newIndex = oldIndex + 1;
        if (newIndex < listIconStage.Count) {
            sprNextStage.sprite2D = listIconStage[newIndex];
        }
        else {
            sprNextStage.sprite2D = listIconStage[listIconStage.Count - 1];
        }
    }

    /// <summary>
    /// Skipped while the panel is hidden; OnEnable calls it again on showing. A stored count of 3
    /// shows "x3" with the free-boost button, and 0 or less shows the ad button instead.
    /// </summary>
    public void ShowNumberBoost() {
        if (!gameObject.activeInHierarchy) {
            return;
        }
        var count = PlayerPrefs.GetInt("keyNumberBoost", 0);
        if (count <= 0) {
            lbNumberBoost.gameObject.SetActive(false);
            objFreeBoost.SetActive(false);
            objAdsBoost.SetActive(true);
        }
        else {
            lbNumberBoost.gameObject.SetActive(true);
            lbNumberBoost.text = "x" + count;    
            objFreeBoost.SetActive(true);
            objAdsBoost.SetActive(false);
        }
    }

    /// <summary>
    /// For each upgrade button, the heart child and pulse tween are on when diamonds are at least
    /// that button's cost. When off, the scale is reset to 1 because a stopped tween can leave the
    /// button part-way through its pulse.
    /// </summary>
    public void CheckStatusUpgradeButton() {
        float diam = ProfileHelper.instance.CurrentDiamond;
        GameObject heartUpChar = btnUpChar.transform.GetChild(0).gameObject;
        TweenScale tweenUpChar = btnUpChar.GetComponent<TweenScale>();
        GameObject heartUpStage = btnUpStage.transform.GetChild(0).gameObject;
        TweenScale tweenUpStage = btnUpStage.GetComponent<TweenScale>();

        // Either affordable branch first stops the gold drop and the play-button pulse; the check
        // at the end can then turn them back on.
        if (diam < SingletonMono<HelloStarManager>.instance.currentCharValue) {
            heartUpChar.SetActive(false);
            tweenUpChar.enabled = false;
            btnUpChar.transform.localScale = new Vector3(1, 1, 1);
        }
        else {
            vfxGoldDrop.Stop();
            tweenScalePlay.enabled = false;
            heartUpChar.SetActive(true);
            tweenUpChar.enabled = true;
        }

        if (diam < SingletonMono<HelloStarManager>.instance.currentStageValue) {
            heartUpStage.SetActive(false);
            tweenUpStage.enabled = false;
            btnUpStage.transform.localScale = new Vector3(1, 1, 1);
        }
        else {
            vfxGoldDrop.Stop();
            tweenScalePlay.enabled = false;
            heartUpStage.SetActive(true);
            tweenUpStage.enabled = true;
        }

        // Pulses the play button when neither upgrade is affordable, or when only the stage
        // upgrade is unaffordable while the next song index is 2 or less. Example: 50 diamonds,
        // character cost 30, stage cost 80, song index 1 gives a stopped pulse from the character
        // branch, then the second condition turns it back on.
        if (diam < SingletonMono<HelloStarManager>.instance.currentCharValue && diam < SingletonMono<HelloStarManager>.instance.currentStageValue) {
            tweenScalePlay.enabled = true;
            vfxGoldDrop.Play();
        }
        else if (diam < SingletonMono<HelloStarManager>.instance.currentStageValue && Static.indexNextSong <= 2) {
            tweenScalePlay.enabled = true;
            vfxGoldDrop.Play();
        }
    }

    private void ShowChar() {
        var curLevel = SingletonMono<HelloStarManager>.instance.levelChar;
        // Performer unlocks happen only at level 5 and from level 20 on. Level 5 maps to index 1.
        // From 20 the index is (level - 10) / 5, so 20 gives 2, 25 gives 3, and 21 to 24 also give
        // 2, which is not above the highest unlocked index, so no popup.
        if (curLevel < 5 || (curLevel > 5 && curLevel < 20)) {
            return;
        }

        int tempChar = -1;
        if (curLevel == 5) {
            tempChar = 1;
        }
        else {
            tempChar = (curLevel - 10) / 5;
        }
        // Only an index above the highest unlocked one is new, whichever performer is selected. An
        // index past the list is still kept in currentChar but is neither saved nor shown.
        if (tempChar > maxCurrentChar) {
            currentChar = tempChar;
            if (currentChar < listStickMan.Count) {
                PlayerPrefs.SetInt(keyCurrentCharIndex, currentChar);
                maxCurrentChar = currentChar;
                PlayerPrefs.SetInt(keyMaxCurrentCharIndex, maxCurrentChar);

                // The performer's own transform is the single place the unlock effect will play.
                listPosVfxUnlock.Clear();
                listPosVfxUnlock.Add(listStickMan[currentChar].transform);
                SceneManager.Instance.SetLoadingVisible(false);
                var m = new MessageBoxDataModel();
                m.message = "New Accessories";
                m.sprite = listStickMan[currentChar].GetComponent<UI2DSprite>().sprite2D;
                // The new performer becomes visible only when the popup's yes is pressed, but its
                // index is already saved as the selected one, so the next InitUI shows it anyway.
                m.OnYesButtonClicked = () => UpgradeChar();
                SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.PopupUnlockItemStage, m);
            }
        }
    }

    /// <summary>
    /// Opens a popup for each dancer whose level threshold is met and who is still inactive. The
    /// dancer is activated only by the yes callback, so while it stays inactive the popup comes
    /// back on every later character upgrade.
    /// </summary>
    private void ShowDancer() {
        if (listDancer[0] != null) {
            if (!listDancer[0].activeInHierarchy && SingletonMono<HelloStarManager>.instance.levelChar >= 10) {
                listPosVfxUnlock.Clear();
                listPosVfxUnlock.Add(listDancer[0].transform);

                SceneManager.Instance.SetLoadingVisible(false);
                var m = new MessageBoxDataModel();
                m.message = "New Rising Star";
                m.sprite = listDancer[0].GetComponent<UI2DSprite>().sprite2D;
                m.OnYesButtonClicked = () => UpgradeDancer(0);
                SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.PopupUnlockItemStage, m);
            }
        }
    
        if (listDancer[1] != null) {
            if (!listDancer[1].activeInHierarchy && SingletonMono<HelloStarManager>.instance.levelChar >= 15) {
                listPosVfxUnlock.Clear();
                listPosVfxUnlock.Add(listDancer[1].transform);

                SceneManager.Instance.SetLoadingVisible(false);
                var m = new MessageBoxDataModel();
                m.message = "New Rising Star";
                m.sprite = listDancer[1].GetComponent<UI2DSprite>().sprite2D;
                m.OnYesButtonClicked = () => UpgradeDancer(1);
                SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.PopupUnlockItemStage, m);
            }
        }
    }

    /// <summary>
    /// A stereo index exists only on stage levels ending in 5: 5 gives 0, 15 gives 1, 25 gives 2.
    /// Other levels leave -1, which is never above currentStereo, so nothing happens.
    /// </summary>
    private void TryUnlockStereo() {
        var curLevel = SingletonMono<HelloStarManager>.instance.levelStage;
        if (curLevel < 5) {
            return;
        }

        int stereo = -1;
        if (curLevel % 10 == 5) {
            stereo = curLevel / 10;
        }

        if (stereo > currentStereo) {
            currentStereo = stereo;
            if (currentStereo < listStereo.Count) {
                // Saved as soon as the popup opens, before the player answers it.
                PlayerPrefs.SetInt(keyCurrentStereoIndex, currentStereo);

                listPosVfxUnlock.Clear();
                // The effect plays at the stereo's first two children, so each stereo object needs
                // at least two children.
                listPosVfxUnlock.Add(listStereo[currentStereo].transform.GetChild(0).transform);
                listPosVfxUnlock.Add(listStereo[currentStereo].transform.GetChild(1).transform);
                SceneManager.Instance.SetLoadingVisible(false);
                var m = new MessageBoxDataModel();
                m.message = "New Stereo";
                m.sprite = listStereo[currentStereo].GetComponent<UI2DSprite>().sprite2D;
                m.OnYesButtonClicked = () => UpgradeStereo();
                SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.PopupUnlockItemStage, m);
            }
        }
    }

    private void TryUnlockLamp() {
        var curLevel = SingletonMono<HelloStarManager>.instance.levelStage;
        // Integer division gives one lamp per ten stage levels: levels 0 to 9 give -1, 10 to 19
        // give 0, and 20 to 29 give 1. The popup therefore opens only on the first upgrade that
        // reaches a new ten.
        int lamp = (curLevel / 10) - 1;

        if (lamp > currentLamp) {
            currentLamp = lamp;
            if (currentLamp < listLamp.Count) {
                PlayerPrefs.SetInt(keyCurrentLampIndex, currentLamp);

                listPosVfxUnlock.Clear();
                listPosVfxUnlock.Add(listLamp[currentLamp].transform);
                // The effect plays at the lamp itself and at its first child, which must exist.
                listPosVfxUnlock.Add(listLamp[currentLamp].transform.GetChild(0).transform);
                SceneManager.Instance.SetLoadingVisible(false);
                var m = new MessageBoxDataModel();
                m.message = "New Lamp";
                m.sprite = listLamp[currentLamp].GetComponent<UI2DSprite>().sprite2D;
                m.OnYesButtonClicked = () => UpgradeLamp();
                SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.PopupUnlockItemStage, m);
            }
        }
    }

    /// <summary>
    /// Needs strictly more diamonds than the cost. The floating "-cost" label is built before the
    /// manager's UpgradeChar call, so it shows the price just paid, and the callback then refreshes
    /// the cost label. ShowDancer runs before ShowChar; both clear listPosVfxUnlock, so the later
    /// popup decides where effects play.
    /// </summary>
    public void UpgradeCharOnclick() {
        if (ProfileHelper.instance.CurrentDiamond > SingletonMono<HelloStarManager>.instance.currentCharValue) {
            var coin = Instantiate(prefapCoin, lbUpgradeCharValue.transform.position, Quaternion.identity);
            var val = Mathf.Round(SingletonMono<HelloStarManager>.instance.currentCharValue * 10.0f) / 10.0f;
            coin.GetComponent<UILabel>().text = "-" + val.ToString();

            SingletonMono<HelloStarManager>.instance.UpgradeChar(() => ShowCurrentCharValue());
            ShowHeartAddVfx(posShowHeartPrefap, SingletonMono<HelloStarManager>.instance.upgradeHeart);
            SingletonMono<AudioEffect>.Instance.PlaySound2(upgrade, 1.0f);
            UpdateProgressChar();
            ShowDancer();
            ShowChar();

            if (Static.indexNextSong == 5 && tutorial.showBoostTutorial) {
                tutorial.StopBoostTutorial();
            }
        }
        else {
            SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.PopupNoCoin, null);
        }
    }

    /// <summary>
    /// Same flow as the character upgrade, but checks the stereo and the lamp for unlocks.
    /// </summary>
    public void UpgradeStageOnclick() {
        if (ProfileHelper.instance.CurrentDiamond > SingletonMono<HelloStarManager>.instance.currentStageValue) {
            var coin = Instantiate(prefapCoin, lbUpgradeStageValue.transform.position, Quaternion.identity);
            var val = Mathf.Round(SingletonMono<HelloStarManager>.instance.currentStageValue * 10.0f) / 10.0f;
            coin.GetComponent<UILabel>().text = "-" + val.ToString();

            SingletonMono<HelloStarManager>.instance.UpgradeStage(() => ShowCurrentStageValue());
            ShowHeartAddVfx(posShowHeartPrefap, SingletonMono<HelloStarManager>.instance.upgradeHeart);
            SingletonMono<AudioEffect>.Instance.PlaySound2(upgrade, 1.0f);
            UpdateProgressStage();
            TryUnlockStereo();
            TryUnlockLamp();
            // Closes the stage-upgrade tutorial once the next song index is 1 and the stage level
            // has reached 5.
            if (tutorial.showUpStageTutorial && Static.indexNextSong == 1 && SingletonMono<HelloStarManager>.instance.levelStage >= 5) {
                tutorial.StopShowUpStageTutorial();
            }

            if (Static.indexNextSong == 5 && tutorial.showBoostTutorial) {
                tutorial.StopBoostTutorial();
            }
        }
        else {
            SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.PopupNoCoin, null);
        }
    }

    /// <summary>
    /// Switches the shown performer without touching maxCurrentChar; an index at or past the list
    /// count is ignored.
    /// </summary>
    public void SelectNewChar(int index) {
        if (index < listStickMan.Count) {
            for (int i = 0; i < listStickMan.Count; i++) {
                listStickMan[i].SetActive(false);
            }

            listStickMan[index].SetActive(true);
            currentChar = index;
            PlayerPrefs.SetInt(keyCurrentCharIndex, index);
        }
    }

    public void CreatePigBonus() {
        // Spawned at a fixed position under bgPanel.
        Instantiate(prefapPigBonus, new Vector3(500, -354, 0), Quaternion.identity, bgPanel.transform);
    }

    private void CheckUserComeBack() {
        if (SingletonMono<HelloStarManager>.Instance.UserComback()) {
            SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.PopupComeBack, null);
        }
    }

    /// <summary>
    /// The tutorial check sits before the isBoosting guard, so the tap dismisses the boost tutorial
    /// even while a boost runs.
    /// </summary>
    public void TryBoostHeart() {
        if (Static.indexNextSong == 5 && tutorial.showBoostTutorial) {
            tutorial.StopBoostTutorial();
        }

        if (isBoosting) {
            return;
        }

        // Stored free boosts are used first: a count of 2 becomes 1, the boost starts and the
        // label shows "x1". With none left, a rewarded video is offered and the boost starts only
        // from its completion callback.
        int countBoost = PlayerPrefs.GetInt("keyNumberBoost", 0);
        if (countBoost > 0) {
            countBoost = countBoost - 1;
            PlayerPrefs.SetInt("keyNumberBoost", countBoost);
            CallBoostHeart();
            ShowNumberBoost();
        }
        else {
            AnalyticsHelper.Instance.LogRewardVideoButtonClicked("Ads_HomeUI_Boost", string.Empty);
            AdHelper.Instance.ShowRewardVideo(RewardType.Custom, () => CallBoostHeart(), null);
        }
    }

    /// <summary>
    /// If tutorial.firstTutoShow is false, ends the first tutorial and starts the heart timers
    /// every 1 second (Start uses 2) together with the manager's over-time heart adding.
    /// </summary>
    public void PlayNextSong() {
        if (!tutorial.firstTutoShow) {
            tutorial.StopShowFirstTutorial();
            InvokeRepeating("ShowHeartValue", 1.0f, 1.0f);
            InvokeRepeating("ShowHeartIngame", 1.0f, 2.0f);
            SingletonMono<HelloStarManager>.instance.CallAddHeartOverTime();
        }

        if (Static.indexNextSong == 1 && tutorial.showUpStageTutorial) {
            tutorial.StopShowUpStageTutorial();
        }

        if (Static.indexNextSong == 5 && tutorial.showBoostTutorial) {
            tutorial.StopBoostTutorial();
        }

        // Silences the background music and stops any boost before the song at
        // Static.indexNextSong starts.
        SetMusicBG(0.0f);
        SingletonMono<HelloStarManager>.instance.StopBoostHeart();
        SongManager.Instance.TryToPlay(GameManager.Instance.StoreData.listAllSongs[Static.indexNextSong], GroupHomeSceneType.Home.ToString(), "replay"); 
    }

    public void SetMusicBG(float volume) {
        musicBG.volume = volume;
    }

    /// <summary>
    /// A value of 0 or less leaves the label empty; 2.34 rounds to 2.3 and shows "+2.3".
    /// </summary>
    private void ShowHeartAddVfx(Transform pos, float value) {
        if (!canShowHeart) {
            return;
        }

        var heart = Instantiate(prefapHeart, pos.position, Quaternion.identity);
        var val = Mathf.Round(value * 10.0f) / 10.0f;
        if (value > 0) {
            heart.GetComponent<UILabel>().text = "+" + val.ToString();
        }
        else {
            heart.GetComponent<UILabel>().text = string.Empty;
        }
    }

    private void CallShowHeartVfx() {
        // Spawns a heart at posAutoHeart with no text, since the value passed is 0.
        ShowHeartAddVfx(posAutoHeart, 0);
    }

    /// <summary>
    /// Spawns only while bgPanel is active. The heart is created at this object's position, then
    /// its local position is set to posHeartInGame's world position.
    /// </summary>
    private void ShowHeartIngame() {
        if (bgPanel.activeInHierarchy) {
            var heart = Instantiate(prefapHeartInGame, transform.position, Quaternion.identity);
            heart.transform.localPosition = posHeartInGame.position;
        }
    }

    /// <summary>
    /// Each tap has the manager add heart, refreshes the label and spawns an in-game heart. Ten
    /// counted taps with no gap of two seconds or more start a combo effect; taps made while that
    /// effect plays are not counted.
    /// </summary>
    public void SpamHeart() {    
        if (!tutorial.firstTutoShow) {
            tutorial.StopShowFirstTutorial();
            InvokeRepeating("ShowHeartValue", 1.0f, 1.0f);
            InvokeRepeating("ShowHeartIngame", 1.0f, 2.0f);
            SingletonMono<HelloStarManager>.instance.CallAddHeartOverTime();
        }

        if (Static.indexNextSong == 1 && tutorial.showUpStageTutorial) {
            tutorial.StopShowUpStageTutorial();
        }

        if (Static.indexNextSong == 5 && tutorial.showBoostTutorial) {
            tutorial.StopBoostTutorial();
        }

        SingletonMono<HelloStarManager>.instance.AddHeartOverTime();
        SingletonMono<HelloStarManager>.instance.GetProgressStage();
        ShowHeartValue();
        ShowHeartIngame();
        animatorHeart.SetTrigger("HeartClick");

        if (!isShowingVfxClick) {
            spamHeartCount++;
            if (spamHeartCount >= 10) {
                comboSpamHeart++;
                spamHeartCount = 0;
                StartCoroutine(ShowVfxClickBoostHeart());
            }
        }

        // Cancels the previous reset so the count is cleared only two seconds after the latest
        // tap.
        if (lastCoroutine != null) {       
            StopCoroutine(lastCoroutine);
        }
        lastCoroutine = StartCoroutine(ResetHeartCount());
    }

    IEnumerator ResetHeartCount() {
        yield return new WaitForSeconds(2);
        spamHeartCount = 0;
    }

    /// <summary>
    /// Both coroutines run on this MonoBehaviour, so deactivating this object also stops the
    /// manager's BoostHeart.
    /// </summary>
    public void CallBoostHeart() {
        if (isBoosting) {
            return;
        }

        isBoosting = true;
        StartCoroutine(ShowVfxBoost());
        StartCoroutine(SingletonMono<HelloStarManager>.instance.BoostHeart());
    }

    /// <summary>
    /// Sounds are played once per position, so a stereo unlock with two positions plays each sound
    /// twice. The running text follows 0.2 seconds later.
    /// </summary>
    private void ShowVfxUnlockItemStage() {
        if (listPosVfxUnlock == null || listPosVfxUnlock.Count <= 0) {
            return;
        }

        for (int i = 0; i < listPosVfxUnlock.Count; i++) {
            Instantiate(prefapVfxUnlockItemStage, listPosVfxUnlock[i].position, Quaternion.identity);
            SingletonMono<AudioEffect>.instance.PlaySound(girlWow, 0.6f);
            SingletonMono<AudioEffect>.instance.PlayLongSound(clapping, 0.8f);
        }
        Invoke("ShowTextRun", 0.2f);
    }

    /// <summary>
    /// Same as ShowVfxUnlockItemStage but with the boy's cheer, used for performer and dancer
    /// unlocks.
    /// </summary>
    private void ShowVfxUnlockItemChar() {
        if (listPosVfxUnlock == null || listPosVfxUnlock.Count <= 0) {
            return;
        }

        for (int i = 0; i < listPosVfxUnlock.Count; i++) {
            Instantiate(prefapVfxUnlockItemStage, listPosVfxUnlock[i].position, Quaternion.identity);
            SingletonMono<AudioEffect>.instance.PlaySound(boyWow, 0.5f);
            SingletonMono<AudioEffect>.instance.PlayLongSound(clapping, 0.8f);
        }
        Invoke("ShowTextRun", 0.2f);
    }

    /// <summary>
    /// Parented to bgPanel, then placed at fixed world coordinates.
    /// </summary>
    private void ShowTextRun() {
        GameObject run = Instantiate(prefapTextRun, bgPanel.transform);
        run.transform.parent = bgPanel.transform;
        run.transform.position = new Vector3(-306, 124, 0);
    }

    /// <summary>
    /// Outside a boost the label is set straight to the truncated total; during a boost it counts
    /// up from the manager's old value.
    /// </summary>
    private void ShowHeartValue() {
        if (!isBoosting) {
            int intHeart = (int) SingletonMono<HelloStarManager>.instance.currentHeartValue;
            lbHeart.text = intHeart.ToString();
            animatorHeart.SetTrigger("HeartClick");
        }
        else {
            AnimationBoost();
        }
    }

    /// <summary>
    /// Tweens a local integer from oldHeartValue to the current total over 2.3 seconds and writes
    /// it to the label on each update. The timers repeat every 1 or 2 seconds, so tweens can
    /// overlap, and each keeps writing the label.
    /// </summary>
    private void AnimationBoost() {
        int score = (int) SingletonMono<HelloStarManager>.instance.currentHeartValue;
        int animatingScore = (int) SingletonMono<HelloStarManager>.instance.oldHeartValue;
        DOTween.To(() => animatingScore, x => animatingScore = x, score, 2.3f)
          .OnUpdate(() => { 
                lbHeart.text = animatingScore.ToString();
            })
          .Play();
    }

    /// <summary>
    /// Runs for 0.8 seconds in 0.2-second steps. The background and next-stage icon are refreshed
    /// at 0.4 seconds, the same moment ShowNewStageAndPiano schedules the piano swap.
    /// </summary>
    IEnumerator ShowVfxNewStage() {
        yield return new WaitForSeconds(0.2f);
        tweenShine.PlayTweenShine();
        yield return new WaitForSeconds(0.2f);
        vfxDollar.Play();
        vfxConfetti.Play();
        SetBGHelloStar();
        shakeCamera.PlayShakeCamera(2.0f);
        ShowIconNextStage();
        SingletonMono<AudioEffect>.instance.PlayLongSound(clapping, 0.8f);
        yield return new WaitForSeconds(0.2f);
        SingletonMono<AudioEffect>.instance.PlaySound(fireWork, 1.0f);
        yield return new WaitForSeconds(0.2f);
        SingletonMono<AudioEffect>.instance.PlaySound2(boyWow, 0.6f);
    }

    IEnumerator ShowVfxBoost() {
        vfxDollar.Play();
        vfxHeart.Play();
        ShowTextRun();
        SingletonMono<AudioEffect>.instance.PlayLongSound(clapping, 0.8f);
        yield return new WaitForSeconds(0.2f);
        SingletonMono<AudioEffect>.instance.PlaySound(girlWow, 0.6f);
    }

    /// <summary>
    /// Combos 1 and 2 give the small effect, 3 and 4 the medium one, and 5 or more the largest,
    /// which resets the combo count so the next combo is small again. Tap counting stays off until
    /// one second after the last step.
    /// </summary>
    IEnumerator ShowVfxClickBoostHeart() {
        isShowingVfxClick = true;
        if (comboSpamHeart <= 2) {
            listConfettiClick[0].Play();
            shakeCamera.PlayShakeCamera(0.5f);
            yield return new WaitForSeconds(0.2f);
            SingletonMono<AudioEffect>.instance.PlaySound(fireWork, 0.8f);
        }
        else if (comboSpamHeart <= 4) {
            listConfettiClick[1].Play();
            shakeCamera.PlayShakeCamera(1f);
            yield return new WaitForSeconds(0.2f);
            SingletonMono<AudioEffect>.instance.PlaySound(fireWork, 0.8f);
            yield return new WaitForSeconds(0.2f);
            listConfettiClick[0].Play();
            yield return new WaitForSeconds(0.2f);
            SingletonMono<AudioEffect>.instance.PlaySound(fireWork, 0.8f);
        }
        else {
            vfxDollar.Play();
            listConfettiClick[1].Play();
            shakeCamera.PlayShakeCamera(2f);
            SingletonMono<AudioEffect>.instance.PlayLongSound(clapping, 0.8f);
            yield return new WaitForSeconds(0.2f);
            SingletonMono<AudioEffect>.instance.PlaySound(fireWork, 0.8f);
            yield return new WaitForSeconds(0.2f);
            SingletonMono<AudioEffect>.instance.PlaySound2(girlWow, 0.6f);
            listConfettiClick[0].Play();
            yield return new WaitForSeconds(0.2f);
            SingletonMono<AudioEffect>.instance.PlaySound(fireWork, 0.8f);
            comboSpamHeart = 0;
        }
        yield return new WaitForSeconds(1f);
        isShowingVfxClick = false;
    }

    /// <summary>
    /// Yes callback of the lamp popup; shows whichever lamp index currentLamp holds when yes is
    /// pressed.
    /// </summary>
    private void UpgradeLamp() {
        for (int i = 0; i < listLamp.Count; i++) {
            listLamp[i].SetActive(false);
        }
        listLamp[currentLamp].SetActive(true);
        Invoke("ShowVfxUnlockItemStage", 0.2f);
    }

    /// <summary>
    /// Yes callback of the stereo popup; also turns on stereoVfx.
    /// </summary>
    private void UpgradeStereo() {
        for (int i = 0; i < listStereo.Count; i++) {
            listStereo[i].SetActive(false);
        }
        listStereo[currentStereo].SetActive(true);
        stereoVfx.SetActive(true);
        Invoke("ShowVfxUnlockItemStage", 0.2f);
    }

    /// <summary>
    /// Yes callback of the performer popup; shows the performer currentChar points to when yes is
    /// pressed.
    /// </summary>
    private void UpgradeChar() {
        for (int i = 0; i < listStickMan.Count; i++) {
            listStickMan[i].SetActive(false);
        }
        listStickMan[currentChar].SetActive(true);
        Invoke("ShowVfxUnlockItemChar", 0.2f);
    }

    /// <summary>
    /// Yes callback of a dancer popup; only activates that dancer and leaves the others as they
    /// are.
    /// </summary>
    private void UpgradeDancer(int index) {
        listDancer[index].SetActive(true);
        Invoke("ShowVfxUnlockItemChar", 0.2f);
    }

    /// <summary>
    /// Opens the stage popup with the background and piano for the manager's current stage index,
    /// and does nothing once that index is past the backgrounds. listPiano needs at least as many
    /// entries as listBGHello. No keeps the old piano; yes also unlocks the new one.
    /// </summary>
    public void UpgradeStage() {
        int indexStage = SingletonMono<HelloStarManager>.instance.indexStage;
        if (indexStage >= listBGHello.Count) {
            return;
        }
        var spriteBG = listBGHello[indexStage];
        var spritePiano = listPiano[indexStage].GetComponent<UI2DSprite>().sprite2D;
        SceneManager.Instance.SetLoadingVisible(false);
        var m = new MessageBoxDataModel();
        m.sprite = spriteBG;
        m.spritePiano = spritePiano;
        m.OnNoButtonClicked = () => ShowNewStage();
        m.OnYesButtonClicked = () => ShowNewStageAndPiano();
        SceneManager.Instance.OpenPopup(ProjectConstants.Scenes.PopupUnlockStage, m);
    }

    /// <summary>
    /// Closes the popup scene, plays the stage effects and swaps the piano 0.4 seconds later.
    /// </summary>
    private void ShowNewStageAndPiano() {
        SceneManager.instance.CloseScene();
        StartCoroutine(ShowVfxNewStage());
        Invoke("UnlockNewPiano", 0.4f);
    }

    /// <summary>
    /// The piano index is set to the manager's stage index, and SetPiano clamps it to the last
    /// piano when it runs past the list.
    /// </summary>
    private void UnlockNewPiano() {
        SingletonMono<HelloStarManager>.instance.UpgradeHeartPiano();
        PlayerPrefs.SetInt(keyCurrentPianoIndex, SingletonMono<HelloStarManager>.instance.indexStage);
        SetPiano();
    }

    /// <summary>
    /// Closes the popup and plays the stage effects, but leaves the saved piano unchanged.
    /// </summary>
    private void ShowNewStage() {
        SceneManager.instance.CloseScene();
        StartCoroutine(ShowVfxNewStage());
    }
}
