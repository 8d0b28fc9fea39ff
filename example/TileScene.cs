using System;
using System.Collections.Generic;
using System.Linq;
using Brasanix;
using Evvezo.PianoChallenge;
using Evvezo.Utils;
using UnityEngine;

/// <summary>
/// The host's part for the tile mode: the first scene's managers, the tile scene as the game's
/// scene holds it (prefabs, sprites, layers, stars), and a player's fingers on the tiles.
/// </summary>
public class TileScene
{
    public static readonly PSSongInfo Bundled = new PSSongInfo { title = "Bundled", mp3File = "Songs/Bundled_audio" };

    public PSGameplay gameplay;
    readonly Dictionary<int, PSNote> held = new Dictionary<int, PSNote>();

    public static void Managers()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<SceneManager>();
        managers.AddComponent<AudioManager>();
        managers.AddComponent<AudioEffect>();
        AudioManager.Instance.Initialize();
    }

    public static TileScene Open(PSSongInfo song)
    {
        PSGameplayController controller = new GameObject("PSGameplay").AddComponent<PSGameplayController>();
        TileScene scene = new TileScene { gameplay = Host.Get<PSGameplay>(controller, "gameplay") };
        Host.Set(scene.gameplay, "longNote", Note(typeof(PSLongNote)));
        Host.Set(scene.gameplay, "simpleNote", Note(typeof(PSSimpleNote)));
        GameObject start = scene.Get<GameObject>("startNote");
        start.layer = 12;
        start.AddComponent<BoxCollider2D>();
        start.AddComponent<PSSimpleNote>().Setup(0, 0, 1);
        List<GameObject> stars = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            GameObject star = new GameObject("star" + i);
            star.AddComponent<UISprite>();
            star.AddComponent<TweenAlpha>();
            star.transform.SetParent(scene.gameplay.transform);
            stars.Add(star);
        }
        Host.Set(scene.gameplay, "star", stars);
        controller.OnSet(song);
        return scene;
    }

    /// <summary>A tile prefab on the tile layer (11), its sprites one tile in size.</summary>
    public static GameObject Note(Type type)
    {
        GameObject note = Host.CreatePrefab(type.Name, typeof(BoxCollider2D), type);
        note.layer = 11;
        foreach (string part in new[] { "noteBg", "line", "noteTail" })
        {
            try { Host.Get<SpriteRenderer>(note.GetComponent(type), part).sprite = new Sprite(part, new Vector2(270, 486)); }
            catch (MissingFieldException) { }
        }
        return note;
    }

    public T Get<T>(string field) { return Host.Get<T>(gameplay, field); }

    public PSNote NextTile { get { return Get<PSNote>("noteToTouch"); } }

    public List<PSNote> Tiles { get { return Get<LinkedList<PSNote>>("notes").ToList(); } }

    float CameraY { get { return Get<Camera>("noteCamera").transform.localPosition.y; } }

    public float Line { get { return CameraY - Get<UIRoot>("uiRoot").activeHeight / 2f + 486f; } }

    /// <summary>The screen point over a point of the tile layer.</summary>
    public Vector2 ScreenPoint(float x, float y)
    {
        return new Vector2(x + Screen.width / 2f, y - CameraY + Screen.height / 2f);
    }

    public void Tap(float x, float y)
    {
        Host.SetTouches(new Touch(9, ScreenPoint(x, y), TouchPhase.Began));
        Host.Step();
        Host.SetTouches(new Touch(9, ScreenPoint(x, y), TouchPhase.Ended));
        Host.Step();
    }

    /// <summary>A tap on the start tile, on the touch line.</summary>
    public void TapStart()
    {
        Host.SetTouches(new Touch(0, new Vector2(Screen.width / 2f, Screen.height / 2f - 300), TouchPhase.Began));
        Host.Step();
    }

    /// <summary>
    /// One frame of a player who taps each tile as it reaches the touch line and holds a long
    /// tile until its top has passed the line.
    /// </summary>
    public void PlayFrame()
    {
        List<Touch> touches = new List<Touch>();
        foreach (int id in held.Keys.ToList())
        {
            PSNote note = held[id];
            bool done = !(note is PSLongNote) || note.Top <= Line + 60;
            touches.Add(new Touch(id, ScreenPoint(note.transform.localPosition.x, Line), done ? TouchPhase.Ended : TouchPhase.Stationary));
            if (done) held.Remove(id);
        }
        PSNote next = NextTile;
        if (next != null && !next.Touched && next.Bottom <= Line + 20)
        {
            int finger = held.ContainsKey(1) ? 2 : 1;
            touches.Add(new Touch(finger, ScreenPoint(next.transform.localPosition.x, next.Bottom + 40), TouchPhase.Began));
            held[finger] = next;
        }
        Host.SetTouches(touches.ToArray());
        Host.Step();
    }

    public void PlayUntil(Func<bool> done, float maxSeconds = 60)
    {
        for (float t = 0; t < maxSeconds && !done(); t += 1 / 60f) PlayFrame();
    }
}
