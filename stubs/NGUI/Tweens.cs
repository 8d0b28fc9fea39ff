// Replacement for NGUI's tweeners: PlayForward/PlayReverse run the tween over the host's frames and apply it.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float tweenFactor;
    int direction = 1;

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    void Play(bool forward)
    {
        direction = forward ? 1 : -1;
        enabled = true;
    }

    void Update()
    {
        // No curve is applied here. NGUI passes the factor through the tweener's animationCurve.
        tweenFactor = Mathf.Clamp01(tweenFactor + direction * (duration > 0 ? Time.deltaTime / duration : 1));
        OnUpdate(tweenFactor);
        // A finished tween switches itself off, as NGUI's play-once tweens do.
        if ((direction > 0 && tweenFactor >= 1) || (direction < 0 && tweenFactor <= 0)) enabled = false;
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1, to = 1;

    public float value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            SpriteRenderer r = GetComponent<SpriteRenderer>();
            return r != null ? r.color.a : 1;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.alpha = value;
            SpriteRenderer r = GetComponent<SpriteRenderer>();
            if (r != null) r.color = new Color(r.color.r, r.color.g, r.color.b, value);
        }
    }

    protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor) { value = Vector3.Lerp(from, to, factor); }
}
