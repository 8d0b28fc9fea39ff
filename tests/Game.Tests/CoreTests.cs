/*
 * Checks that the back key closes the topmost popup through its controller and returns to the
 * scene below it, and that OpenScene with a false last argument replaces the whole stack.
 */
using Evvezo.PianoChallenge;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void BackKeyGoesToTheTopControllerAndASceneReplacesTheStack()
    {
        Host.Reset();
        Resources.Register("Scenes/PopupMusicUnlock", Host.CreatePrefab("PopupMusicUnlock", typeof(PopUpMusicUnlock)));
        SceneManager scenes = SceneManager.Instance;
        scenes.OpenScene(ProjectConstants.Scenes.HomeUI, GroupHomeSceneType.Home, true);
        scenes.OpenPopup(ProjectConstants.Scenes.PopupMusicUnlock, null);
        GameObject popup = scenes.OpenScenes[1].root;
        Assert.NotNull(popup.GetComponent<PopUpMusicUnlock>());

        Host.PressKey(KeyCode.Escape);
        Host.Step();
        // Compared with == rather than Assert.Null, so Unity-style overloaded equality counts the
        // destroyed popup as null.
        Assert.True(popup == null);
        Assert.Equal(ProjectConstants.Scenes.HomeUI, scenes.CurrentScene);
        Assert.Equal(GroupHomeSceneType.Home, scenes.CurrentData);

        // A scene that is not written here has no controller: the back key leaves it open.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal(ProjectConstants.Scenes.HomeUI, scenes.CurrentScene);

        scenes.OpenPopup(ProjectConstants.Scenes.IAP, null);
        scenes.OpenScene(ProjectConstants.Scenes.MainGame, "replay", false);
        // Both the IAP popup and the home scene are gone; only MainGame is left, with its data.
        Assert.Single(scenes.OpenScenes);
        Assert.Equal("replay", scenes.CurrentData);
    }
}
