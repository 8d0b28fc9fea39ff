using System;
using System.Collections.Generic;
using Brasanix;
using Evvezo.PianoChallenge;
using Evvezo.Utils;
using UnityEngine;

/// <summary>
/// The host's part for the tile mode: the managers and the tile scene as the game's scenes hold them
/// (prefabs, sprites, layers, stars), and a player's fingers on the tiles.
/// </summary>
public class TileScene
{
    public PSGameplayController controller;
    public PSGameplay gameplay;
    readonly Dictionary<int, PSNote> held = new Dictionary<int, PSNote>();

    /// <summary>The managers of the first scene, then the tile scene opened with the song.</summary>
    public static TileScene Open(PSSongInfo song)
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<SceneManager>();
        managers.AddComponent<AudioManager>();
        managers.AddComponent<AudioEffect>();
        AudioManager.Instance.Initialize();

        GameObject root = Host.CreatePrefab("PSGameplay", typeof(PSGameplayController));
        PSGameplay prefabGameplay = Host.Get<PSGameplay>(root.GetComponent<PSGameplayController>(), "gameplay");
        Host.Set(prefabGameplay, "longNote", Note(typeof(PSLongNote), 11));
        Host.Set(prefabGameplay, "simpleNote", Note(typeof(PSSimpleNote), 11));
        GameObject start = Host.Get<GameObject>(prefabGameplay, "startNote");
        start.layer = 12;
        start.transform.localPosition = new Vector3(-135, 0, 0);
        start.AddComponent<BoxCollider2D>();
        start.AddComponent<PSSimpleNote>().Setup(0, 0, 1);
        List<GameObject> stars = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            GameObject star = new GameObject("star" + i);
            star.AddComponent<UISprite>();
            star.AddComponent<TweenAlpha>();
            star.transform.SetParent(prefabGameplay.transform);
            stars.Add(star);
        }
        Host.Set(prefabGameplay, "star", stars);
        Host.Get<SpriteRenderer>(prefabGameplay, "deadNote").sprite = new Sprite("dead", new Vector2(270, 486));

        TileScene scene = new TileScene();
        scene.controller = UnityEngine.Object.Instantiate(root).GetComponent<PSGameplayController>();
        scene.gameplay = Host.Get<PSGameplay>(scene.controller, "gameplay");
        scene.controller.OnSet(song);
        return scene;
    }

    static GameObject Note(Type type, int layer)
    {
        GameObject note = Host.CreatePrefab(type.Name, typeof(BoxCollider2D), type);
        note.layer = layer;
        foreach (string part in new[] { "noteBg", "line", "noteTail" })
        {
            try { Host.Get<SpriteRenderer>(note.GetComponent(type), part).sprite = new Sprite(part, new Vector2(270, 486)); }
            catch (MissingFieldException) { }
        }
        return note;
    }

    public PSNote NextTile { get { return Host.Get<PSNote>(gameplay, "noteToTouch"); } }

    float CameraY { get { return Host.Get<Camera>(gameplay, "noteCamera").transform.localPosition.y; } }

    /// <summary>The screen point over a point of the tile layer, as the note camera shows it.</summary>
    public Vector2 ScreenPoint(float x, float y)
    {
        return new Vector2(x + Screen.width / 2f, y - CameraY + Screen.height / 2f);
    }

    /// <summary>A tap on the start tile.</summary>
    public void TapStart()
    {
        Host.SetTouches(new Touch(0, new Vector2(-135 + Screen.width / 2f, Screen.height / 2f - 300), TouchPhase.Began));
        Host.Step();
    }

    /// <summary>
    /// One frame of a player who taps each tile as it reaches the touch line and holds a long tile
    /// until its top has passed the line.
    /// </summary>
    public void PlayFrame()
    {
        List<Touch> touches = new List<Touch>();
        float line = CameraY - Host.Get<UIRoot>(gameplay, "uiRoot").activeHeight / 2f + 486f;
        foreach (int id in new List<int>(held.Keys))
        {
            PSNote note = held[id];
            bool done = !(note is PSLongNote) || note.Top <= line + 60;
            touches.Add(new Touch(id, ScreenPoint(note.transform.localPosition.x, line), done ? TouchPhase.Ended : TouchPhase.Stationary));
            if (done) held.Remove(id);
        }
        PSNote next = NextTile;
        if (next != null && !next.Touched && next.Bottom <= line + 20)
        {
            int finger = held.ContainsKey(1) ? 2 : 1;
            touches.Add(new Touch(finger, ScreenPoint(next.transform.localPosition.x, next.Bottom + 40), TouchPhase.Began));
            held[finger] = next;
        }
        Host.SetTouches(touches.ToArray());
        Host.Step();
    }

    /// <summary>Plays until the song has ended and another scene is open, or the time runs out.</summary>
    public void PlayToEnd(float maxSeconds = 120)
    {
        for (float t = 0; t < maxSeconds && SceneManager.Instance.CurrentScene == null; t += 1 / 60f)
        {
            PlayFrame();
        }
    }
}
