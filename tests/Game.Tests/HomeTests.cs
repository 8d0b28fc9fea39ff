/*
 * Exercises the home screen that HomeScene builds: heart taps and the stage unlock, performer and
 * stage upgrades with their item offers, the boost, tutorials, the comeback popup, themes,
 * cross-promotion banners and saved manager state. Home resets Host, sets the next song index and
 * runs an optional setup before Build, so PlayerPrefs written in the setup are in place when the
 * screen starts. The short helpers read non-public fields through Host.Get and count boost videos
 * as analytics events. Most tests also read and set the shared HelloStarManager M directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using Evvezo.PianoChallenge;
using Services;
using UnityEngine;
using Xunit;
using static HomeScene;
using Sc = Evvezo.PianoChallenge.ProjectConstants.Scenes;

// The home screen's jobs as the game joins its classes, then their rules.
public class HomeTests
{
    static HelloStarManager M => SingletonMono<HelloStarManager>.instance;
    static SceneManager Scenes => SceneManager.Instance;
    static MessageBoxDataModel Box => (MessageBoxDataModel)Scenes.CurrentData;
    static T F<T>(object o, string f) => Host.Get<T>(o, f);
    static string Text(object o, string f) => F<UILabel>(o, f).text;
    static bool On(object o, string f) => F<GameObject>(o, f).activeSelf;
    /// <summary>
    /// Each boost paid with a video records one event containing Ads_HomeUI_Boost, so a change in
    /// this count shows whether a video was asked for.
    /// </summary>
    static int Videos => FirebaseAnalytics.Events.Count(e => e.Contains("Ads_HomeUI_Boost"));
    static float Gems { get => ProfileHelper.Instance.CurrentDiamond; set => ProfileHelper.Instance.CurrentDiamond = value; }

    static HelloStarController Home(int song, Action setup = null)
    {
        Host.Reset();
        Static.indexNextSong = song;
        setup?.Invoke();
        return Build();
    }

    [Fact]
    public void HeartTapsGrowHeartsCelebrateAndUnlockTheNextStage()
    {
        var c = Home(0);
        c.SpamHeart();
        Assert.Equal(M.upgradeHeart, M.currentHeartValue);
        Assert.Equal("1", Text(c, "lbHeart"));
        Assert.True(F<TutorialManager>(c, "tutorial").firstTutoShow);
        // A second later the heart has gained another upgradeHeart without a tap.
        Host.Run(1f);
        Assert.Equal(2 * M.upgradeHeart, M.currentHeartValue);
        for (int i = 0; i < 9; i++) c.SpamHeart();
        Assert.True(F<List<ParticleSystem>>(c, "listConfettiClick")[0].isPlaying);

        float rate = M.upgradeHeart;
        // This leaves the heart one tap short of the first stage's value, so the next tap crosses
        // it. For example, a value of 100 and a rate of 1 give 99, and the tap makes 100.
        M.currentHeartValue = M.listStageValue[0] - rate;
        c.SpamHeart();
        Assert.Equal(1, M.indexStage);
        Assert.Equal(Sc.PopupUnlockStage, Scenes.CurrentScene);
        Assert.Same(c.listBGHello[1], Box.sprite);
        Box.OnYesButtonClicked();
        // After half a second the new stage's background and piano show, and the piano's heart
        // bonus is added to the per-tap rate.
        Host.Run(0.5f);
        Assert.Same(c.listBGHello[1], F<UI2DSprite>(c, "sprBGHelloStar").sprite2D);
        Assert.True(F<List<GameObject>>(c, "listPiano")[1].activeSelf);
        Assert.Equal(rate + M.pianoHeart, M.upgradeHeart);
    }

    static void Offers(Action upgrade, Func<int, int> level, GameObject[] items, Func<int, string> message)
    {
        for (int i = 0; i < items.Length; i++)
        {
            // Both levels are set so that one helper can drive performer and stage upgrades: for i
            // = 0 to 4 the levels are 4, 9, 14, 19 and 24.
            M.levelChar = M.levelStage = level(i);
            upgrade();
            Assert.Equal(message(i), Box.message);
            Assert.Same(items[i].GetComponent<UI2DSprite>().sprite2D, Box.sprite);
            Box.OnYesButtonClicked();
            Assert.True(items[i].activeSelf);
        }
    }

    [Fact]
    public void PerformerUpgradesCostDiamondsAndOfferItems()
    {
        var c = Home(3);
        Gems = 10000;
        float cost = M.currentCharValue;
        c.UpgradeCharOnclick();
        Assert.Equal(10000 - cost, Gems, 3);
        Assert.Equal(2, M.levelChar);
        // The label shows the new cost rounded to one decimal: 12.34 gives Round(123.4) / 10 =
        // 12.3.
        Assert.Equal((Mathf.Round(M.currentCharValue * 10) / 10).ToString(), Text(c, "lbUpgradeCharValue"));
        var d = F<List<GameObject>>(c, "listDancer");
        var s = c.listStickMan;
        // The five offers come in the order stick man 1, dancers 0 and 1, then stick men 2 and 3;
        // only the dancers are announced as a new star.
        Offers(c.UpgradeCharOnclick, i => 4 + 5 * i, new[] { s[1], d[0], d[1], s[2], s[3] }, i => i == 1 || i == 2 ? "New Rising Star" : "New Accessories");
        // With an older performer selected, a level of an owned one offers nothing and keeps it.
        int open = Scenes.OpenScenes.Count;
        c.SelectNewChar(1);
        M.levelChar = 25;
        c.UpgradeCharOnclick();
        Assert.True(Scenes.OpenScenes.Count == open && c.currentChar == 1 && s[1].activeSelf);
        // With one diamond the upgrade cannot be paid, and it opens the no-coin popup instead.
        Gems = 1;
        c.UpgradeCharOnclick();
        Assert.Equal(Sc.PopupNoCoin, Scenes.CurrentScene);
    }

    [Fact]
    public void StageUpgradesOfferStereosAndLamps()
    {
        var c = Home(3);
        Gems = 10000;
        float cost = M.currentStageValue;
        c.UpgradeStageOnclick();
        Assert.Equal(10000 - cost, Gems, 3);
        Assert.True(M.levelStage == 2 && M.currentStageValue > cost);
        List<GameObject> s = F<List<GameObject>>(c, "listStereo"), l = F<List<GameObject>>(c, "listLamp");
        // Stage offers alternate stereo and lamp, starting with a stereo, at levels 4, 9, 14 and
        // 19.
        Offers(c.UpgradeStageOnclick, i => 4 + 5 * i, new[] { s[0], l[0], s[1], l[1] }, i => i % 2 == 0 ? "New Stereo" : "New Lamp");
    }

    [Fact]
    public void BoostSpendsAFreeBoostElseAVideoAndRollsTheCounterUp()
    {
        // The setup runs before Build, while the free-boost count is written after Build and read
        // at the first tap.
        var c = Home(6, () => PlayerPrefs.SetInt("firstTutorialShow", 1));
        PlayerPrefs.SetInt("keyNumberBoost", 1);
        float before = M.currentHeartValue;
        int videos = Videos;
        c.TryBoostHeart();
        Assert.Equal(0, PlayerPrefs.GetInt("keyNumberBoost"));
        // The free boost is spent first: no video, the count drops to 0, the old heart value is
        // saved, and the heart jumps by boostRate times upgradeHeart.
        Assert.True(c.isBoosting && before == M.oldHeartValue);
        Assert.Equal(before + M.boostRate * M.upgradeHeart, M.currentHeartValue);
        c.TryBoostHeart();
        Assert.Equal(videos, Videos);
        Host.Run(2.5f);
        // The label counts up toward the boosted value instead of jumping: after 2.5 s it lies
        // above the old value and at most at the current one.
        int shown = int.Parse(Text(c, "lbHeart"));
        Assert.True(shown > before && shown <= M.currentHeartValue);
        Host.Run(M.boostSeconds);
        Assert.False(c.isBoosting);
        Assert.True(M.currentHeartValue >= before + M.boostSeconds * M.boostRate * M.upgradeHeart);
        // With no free boost left, the next tap costs one video and starts a new boost.
        c.TryBoostHeart();
        Assert.Equal(videos + 1, Videos);
        Assert.True(c.isBoosting);
    }

    [Fact]
    public void PlayNextSongOpensTheGame()
    {
        var c = Home(0);
        c.PlayNextSong();
        Assert.Equal(Sc.MainGame, Scenes.CurrentScene);
        Assert.Equal("replay", Scenes.CurrentData);
        Assert.Same(GameManager.Instance.StoreData.listAllSongs[0], GameManager.Instance.SessionData.currentLevel.songData);
    }

    [Fact]
    public void PerformerListSelectsAndStagesShowTheirState()
    {
        // Written before Build: performers up to index 2 are unlocked, and the current stage is 1.
        var c = Home(3, () => { PlayerPrefs.SetInt("keyMaxCurrentCharIndex", 2); PlayerPrefs.SetInt("HelloStar_indexStage", 1); });
        var list = Add<StickManListView>(null, "List", false);
        var items = new List<StickManItemView>();
        for (int i = 0; i < 4; i++)
        {
            items.Add(Add<StickManItemView>(list.transform, "Item" + i));
            items[i].index = i;
        }
        Host.Set(list, "listItem", items);
        list.gameObject.SetActive(true);
        Assert.True(items[0].objSelect.activeSelf && On(items[3], "objLocked"));
        items[1].TrySelect();
        Assert.Equal(1, c.currentChar);
        Assert.True(c.listStickMan[1].activeSelf && !c.listStickMan[0].activeSelf && !items[0].objSelect.activeSelf);
        // Item 3 is past the unlocked maximum, so selecting it leaves the current performer
        // unchanged.
        items[3].TrySelect();
        Assert.Equal(1, c.currentChar);

        var states = new[] { "Unlocked", "Current", "Locked" };
        StageItemView s = null;
        // Measured against current stage 1: index 0 shows Unlocked, index 1 Current, and index 2
        // Locked with its lock object on.
        for (int i = 0; i < 3; i++)
        {
            s = Add<StageItemView>(null, "Stage" + i, false);
            s.index = i;
            s.gameObject.SetActive(true);
            Assert.Equal(states[i], Text(s, "lbUnlock"));
            Assert.Equal(i == 2, On(s, "objLocked"));
        }
        Assert.Equal(M.listStageValue[1].ToString(), Text(s, "lbValue"));
    }

    [Fact]
    public void TutorialsFollowProgressAndComebackOpensAPopup()
    {
        var c = Home(0);
        var t = F<TutorialManager>(c, "tutorial");
        Assert.False(On(t, "objUpStage") || On(t, "objUpChar") || On(t, "objBoost"));
        Host.Run(1f);
        Assert.True(On(t, "objHand"));

        c = Home(1);
        t = F<TutorialManager>(c, "tutorial");
        // From song 1 the stage hint shows, and an upgrade at level 4 ends it.
        Assert.True(On(t, "objUpStage") && !On(t, "objUpChar") && t.showUpStageTutorial);
        Gems = 1000;
        M.levelStage = 4;
        c.UpgradeStageOnclick();
        Assert.False(t.showUpStageTutorial);

        c = Home(5);
        t = F<TutorialManager>(c, "tutorial");
        // From song 5 the boost and performer hints show, and a boost taken from the hint costs no
        // video.
        Assert.True(On(t, "objBoost") && On(t, "objUpChar") && t.showBoostTutorial);
        int videos = Videos;
        c.TryBoostHeart();
        Assert.False(t.showBoostTutorial);
        Assert.Equal(videos, Videos);
        // Stopped, the hint and its free boost do not come back when the screen reopens.
        t.gameObject.SetActive(false);
        t.gameObject.SetActive(true);
        Assert.False(t.showBoostTutorial);
        Assert.Equal(0, PlayerPrefs.GetInt("keyNumberBoost"));

        // The last visit is stored as DateTime ticks; being one hour past comebackHours counts as
        // a comeback.
        Home(0, () => PlayerPrefs.SetString("HelloStar_lastTime", DateTime.Now.AddHours(-M.comebackHours - 1).Ticks.ToString()));
        Host.Run(1.1f);
        Assert.Equal(Sc.PopupComeBack, Scenes.CurrentScene);
        Assert.False(M.UserComback());
    }

    [Fact]
    public void ThemesInstrumentsTabsSlidesAndShine()
    {
        Host.Reset();
        Sprite tile1 = new Sprite("tile1", new Vector2(8, 8)), tile2 = new Sprite("tile2", new Vector2(8, 8));
        // The sprites are registered under the theme indexes, so themes 1 and 2 load tile1 and
        // tile2.
        Resources.Register("ImageBackground/character/1", tile1);
        Resources.Register("ImageBackground/character/2", tile2);
        var tm = ThemeManager.Instance;
        Host.Step();
        Assert.NotNull(tm.sprDot);

        var themes = new[] { Add<ThemeItemView>(null, "T1"), Add<ThemeItemView>(null, "T2") };
        themes[0].themeIndex = 1;
        themes[0].isThisThemeUnlock = true;
        themes[1].themeIndex = 2;
        var ui = Add<UIThemeInstrumentControl>(null, "Styles", false);
        var im = F<InstrumentManager>(ui, "instrumentManager");
        var cats = new List<ItemCategory> { Add<ItemCategory>(ui.transform, "C0"), Add<ItemCategory>(ui.transform, "C1") };
        cats[1].categoryIndex = 1;
        Host.Set(ui, "listCategory", cats);
        var inst = new[] { Add<InstrumentItemView>(im.transform, "I0"), Add<InstrumentItemView>(im.transform, "I1") };
        inst[0].isThisInstrumentUnlock = true;
        ui.gameObject.SetActive(true);
        Host.Step();
        // Unlocked: applied, saved and shown in the demo; locked: only previewed.
        SpriteRenderer demo = F<SpriteRenderer>(ui, "demoSimpleNote");
        themes[0].OnClickItem();
        Assert.True(themes[0].border.enabled && !themes[1].border.enabled);
        Assert.True(demo.sprite == tile1 && tm.sprNoteSimple == tile1 && F<SpriteRenderer>(ui, "demoLongNote").sprite == tm.sprLongNote);
        Assert.Equal(1, PlayerPrefs.GetInt("indexBackGroundGamePlay"));
        themes[1].OnClickItem();
        Assert.Same(tile2, demo.sprite);
        Assert.Equal(1, PlayerPrefs.GetInt("indexBackGroundGamePlay"));
        inst[0].OnClickItem();
        Assert.True(inst[0].border.enabled && !inst[1].border.enabled);
        ui.SelectCategory(1);
        Assert.True(On(cats[1], "line") && !On(cats[0], "line") && On(ui, "panelInstrument") && !On(ui, "panelTheme"));
        // The label counts unlocked entries out of all entries; the theme label below gives the
        // same one of two.
        Assert.Equal("Select your styles (1/2)", Text(im, "lbInstrumentName"));
        ui.SelectCategory(0);
        Assert.Equal("Select your styles (1/2)", Text(tm, "lbThemeName"));
        // Closed, the styles screen no longer listens: nothing applies or saves a theme.
        ui.gameObject.SetActive(false);
        tm.ChangeTheme(2);
        Assert.Equal(1, PlayerPrefs.GetInt("indexBackGroundGamePlay"));

        var slide = new GameObject("Slide");
        slide.SetActive(false);
        var anim = slide.AddComponent<Animator>();
        slide.AddComponent<ThemeUiControll>();
        slide.SetActive(true);
        slide.SetActive(false);
        slide.SetActive(true);
        GroupHomeSceneManager.Instance.OpenPanel(GroupHomeSceneType.SettingUI);
        // Each activation triggers showtoleft, so two activations give two. Opening another home
        // panel then triggers hidetoright.
        Assert.Equal(new[] { "showtoleft", "showtoleft", "hidetoright" }, anim.triggers);
        Assert.Equal(GroupHomeSceneType.SettingUI, GroupHomeSceneManager.Instance.lastPanel);

        var shine = Add<tweenShine>(null, "Shine", false);
        shine.PlayTweenShine();
        Assert.True(shine.gameObject.activeSelf);
        Host.Run(2.1f);
        Assert.False(shine.gameObject.activeSelf);
    }

    [Fact]
    public void CrossExitRotatesBannersAndRewardsAnInstallOnce()
    {
        Host.Reset();
        InstalledApps.Packages.Clear();
        PlayerPrefs.SetInt("DayUserLogin", 5);
        var x = Add<CrossExitManager>(null, "Exit");
        var list = new List<CrossDataModel>(CrossManager.Instance.listCross);
        Assert.True(On(x, "ObjCrossExit") && On(x, "ObjCrossExit2"));
        Assert.Equal(list[0].gameName, Text(x, "lbGameName_1"));
        Assert.NotNull(F<UI2DSprite>(x, "imgBanner1").sprite2D);
        x.CrossExitClick1();
        Assert.Contains(list[0].urlDownload, Application.openedUrls);
        Gems = 0;
        // A return to focus pays nothing while the promoted package is not installed. Once it is
        // installed, the first return pays RubyReward and the second pays nothing more.
        Host.Focus(true);
        Assert.Equal(0, Gems);
        InstalledApps.Packages.Add(list[0].packageName);
        Host.Focus(true);
        Host.Focus(true);
        Assert.Equal(list[0].RubyReward, Gems);

        Action reopen = () => { x.gameObject.SetActive(false); x.gameObject.SetActive(true); };
        // The installed game is promoted no more: a second tap and return pays nothing.
        reopen();
        Assert.Equal(list[1].gameName, Text(x, "lbGameName_1"));
        Assert.False(On(x, "ObjCrossExit2"));
        x.CrossExitClick1();
        Host.Focus(true);
        Assert.Equal(list[0].RubyReward, Gems);
        PlayerPrefs.SetInt("DayUserLogin", 1);
        reopen();
        Assert.False(On(x, "ObjCrossExit"));

        // After the restart the installed game stays out of the list. With no list at all, no
        // banner shows even at five login days.
        Host.Restart();
        Assert.DoesNotContain(CrossManager.Instance.listCross, e => e.packageName == list[0].packageName);
        CrossManager.Instance.listCross = null;
        PlayerPrefs.SetInt("DayUserLogin", 5);
        Assert.False(On(Add<CrossExitManager>(null, "Exit"), "ObjCrossExit"));
    }

    [Fact]
    public void ManagerStatePersistsBoostStopsAndShakeRestores()
    {
        Host.Reset();
        Gems = 100;
        float u = M.upgradeHeart, total = u + M.charHeart + M.stageHeart + M.pianoHeart;
        // Each level-up and the piano add their bonus to the per-second rate, which becomes total.
        M.UpgradeChar(null);
        M.UpgradeStage(null);
        M.UpgradeHeartPiano();
        Assert.Equal(total, M.upgradeHeart);
        M.CallAddHeartOverTime();
        // The second call starts no second gain: one second later the heart equals total, not
        // twice total.
        M.CallAddHeartOverTime();
        Host.Run(1f);
        Assert.Equal(total, M.currentHeartValue);
        Assert.False(M.UserComback());
        Host.Restart();
        Assert.True(M.levelChar == 2 && M.levelStage == 2 && M.upgradeHeart == total && M.currentHeartValue == total);

        var c = Home(0);
        c.CallBoostHeart();
        float boosted = M.currentHeartValue;
        // Stopping ends the boost at once, and the heart then gains nothing over three seconds.
        M.StopBoostHeart();
        Assert.False(c.isBoosting);
        Host.Run(3f);
        Assert.Equal(boosted, M.currentHeartValue);

        var cam = Add<Shake>(null, "Camera");
        var at = cam.transform.localPosition = new Vector3(1, 2, 0);
        // The camera moves on the first step and is back at its start once the half second has
        // passed.
        cam.PlayShakeCamera(0.5f);
        Host.Step();
        Assert.NotEqual(at, cam.transform.localPosition);
        Host.Run(0.6f);
        Assert.Equal(at, cam.transform.localPosition);

        var panels = new List<GameObject> { new GameObject("Home"), new GameObject("Battle"), new GameObject("Setting") };
        Host.Set(GroupHomeSceneManager.Instance, "listPanel", panels);
        // Only the panel at BattleHome's index, 1, is shown.
        GroupHomeSceneManager.Instance.OpenPanel(GroupHomeSceneType.BattleHome);
        Assert.True(!panels[0].activeSelf && panels[1].activeSelf && !panels[2].activeSelf);
    }
}
