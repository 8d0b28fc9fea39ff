// Stand-in for the Unity engine: the built-in components the game uses (renderers, camera, 2D colliders, audio, animation, particles).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>Centred on the object, sized by the sprite and the world scale.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = sprite == null ? Vector2.zero : sprite.size;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 960;

        /// <summary>Orthographic: the screen centre maps to the camera's position, one screen height to twice the size.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool Overlaps(Vector2 min, Vector2 max) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        internal override bool Overlaps(Vector2 min, Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hw = Mathf.Abs(size.x * s.x) / 2, hh = Mathf.Abs(size.y * s.y) / 2;
            return cx - hw <= max.x && cx + hw >= min.x && cy - hh <= max.y && cy + hh >= min.y;
        }
    }

    public static class Physics2D
    {
        /// <summary>The first active collider on the masked layers whose box overlaps the area.</summary>
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = -5)
        {
            var min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            var max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            foreach (var c in Host.components)
                if (c is Collider2D col && !c.destroyed && col.enabled && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset
                    && (layerMask & (1 << c.gameObject.layer)) != 0 && col.Overlaps(min, max))
                    return col;
            return null;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying;
        public void Play() { isPlaying = clip != null; }
        /// <summary>
        /// The delay is ignored, unlike Unity, which starts the clip after the given number of
        /// seconds.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;
        public bool Play() { isPlaying = true; return true; }
    }

    public class ParticleSystem : Component
    {
        public int maxParticles = 1000;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
