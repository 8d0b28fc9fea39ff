/*
 * Builds the home screen's controller the way its scene holds it. The object stays inactive while
 * its sprite lists, item lists, confetti systems, prefabs and button tweens are filled in, some of
 * them through Host.Set on non-public fields, and is then switched on.
 */
using System.Collections.Generic;
using UnityEngine;

// The home screen as its scene holds it: the controller, its item lists and prefabs.
static class HomeScene
{
    static Sprite Spr(string name) => new Sprite(name, new Vector2(8, 8));

    /// <summary>
    /// The active state is set before the component is added, so a component on an inactive object
    /// does not start until the object is activated.
    /// </summary>
    public static T Add<T>(Transform parent, string name, bool active = true) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Each item is an inactive sprite named by prefix and index, with a number of empty child
    /// objects: stereos get two and lamps get one.
    /// </summary>
    static List<GameObject> Items(Transform parent, string name, int count, int children)
    {
        var list = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            var s = Add<UI2DSprite>(parent, name + i, false);
            s.sprite2D = Spr(name + i);
            for (int j = 0; j < children; j++) new GameObject("part").transform.SetParent(s.transform);
            list.Add(s.gameObject);
        }
        return list;
    }

    public static HelloStarController Build()
    {
        var go = new GameObject("HelloStar");
        go.SetActive(false);
        var c = go.AddComponent<HelloStarController>();
        var t = go.transform;
        for (int i = 0; i < 3; i++)
        {
            c.listBGHello.Add(Spr("Stage" + i));
            c.listIconStage.Add(Spr("Icon" + i));
        }
        c.listStickMan = Items(t, "Star", 4, 0);
        Host.Set(c, "listPiano", Items(t, "Piano", 3, 0));
        Host.Set(c, "listDancer", Items(t, "Dancer", 2, 0));
        Host.Set(c, "listStereo", Items(t, "Stereo", 3, 2));
        Host.Set(c, "listLamp", Items(t, "Lamp", 2, 1));
        Host.Set(c, "listConfettiClick", new List<ParticleSystem> { Add<ParticleSystem>(t, "Confetti0"), Add<ParticleSystem>(t, "Confetti1") });
        foreach (var p in new[] { "prefapCoin", "prefapHeart", "prefapHeartInGame", "prefapVfxUnlockItemStage", "prefapTextRun", "prefapPigBonus" })
            Host.Set(c, p, Host.CreatePrefab(p, typeof(UILabel)));
        foreach (var b in new[] { "btnUpChar", "btnUpStage" })
            new GameObject("heart").transform.SetParent(Host.Get<GameObject>(c, b).AddComponent<TweenScale>().transform);
        // Activated only after every list and prefab is set, so the controller's start-up code
        // sees the full scene.
        go.SetActive(true);
        Host.Step();
        return c;
    }
}
