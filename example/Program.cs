using System;
using Brasanix;
using Evvezo.PianoChallenge;
using UnityEngine;

/// <summary>
/// The start: does the engine's part (the first scene's managers, frames and touches), opens the
/// tile mode with the bundled song, plays it to its end and prints what the player sees.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Reset();
        TileScene.Managers();
        TileScene scene = TileScene.Open(TileScene.Bundled);
        Console.WriteLine("Tile mode: " + scene.Get<UILabel>("lbSongName").text);
        scene.TapStart();
        scene.PlayUntil(() => SceneManager.Instance.CurrentScene != null, 120);
        PSGameplay result = SceneManager.Instance.CurrentData as PSGameplay;
        Console.WriteLine("Score: " + (result != null ? result.score : 0));
        Console.WriteLine("Stars: " + (result != null ? result.nStars : 0));
        Console.WriteLine("Scene opened: " + SceneManager.Instance.CurrentScene);
    }
}
