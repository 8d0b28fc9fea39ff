// Replacement for DOTween: DOTween.To over an int with OnUpdate, SetDelay, OnComplete and Play, run on the host's frames.
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
    }
}

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    public class Tween
    {
        internal float duration, delay, elapsed;
        internal bool playing = true;
        internal TweenCallback onUpdate, onComplete;
        internal DOGetter<int> getter;
        internal DOSetter<int> setter;
        internal int startValue, endValue;
        internal bool begun;

        /// <summary>Advances the tween; true once it has completed.</summary>
        internal bool Advance(float dt)
        {
            if (!playing) return false;
            elapsed += dt;
            if (elapsed < delay) return false;
            if (!begun)
            {
                begun = true;
                startValue = getter();
            }
            float t = duration > 0 ? Mathf.Clamp01((elapsed - delay) / duration) : 1;
            // The value moves linearly here. DOTween eases with its default ease, OutQuad, unless
            // another ease is set.
            setter(Mathf.RoundToInt(startValue + (endValue - startValue) * t));
            if (onUpdate != null) onUpdate();
            if (t < 1) return false;
            if (onComplete != null) onComplete();
            return true;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            var t = new TweenerCore<int, int, NoOptions> { getter = getter, setter = setter, endValue = endValue, duration = duration };
            tweens.Add(t);
            return t;
        }

        internal static void Tick(float dt)
        {
            foreach (var t in tweens.ToArray())
                if (t.Advance(dt)) tweens.Remove(t);
        }

        internal static void Clear() { tweens.Clear(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }
}
