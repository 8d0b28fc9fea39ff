/*
 * Tracks one tile's touch and hold state: Setup clears timing and touch state, calls OnSetup so
 * the subclass can set the height, then sizes the collider from it. TouchDown marks the tile
 * touched and held with its finger id, UpdateActions adds held time only while held, and TouchUp
 * ends the hold. Subclasses draw through the On* hooks.
 */
using UnityEngine;

namespace Brasanix
{
    /// <summary>
    /// A tile of the tile mode: placed at its song time, touched once, held up to its duration.
    /// </summary>
    public class PSNote : MonoBehaviour
    {
        /// <summary>
        /// Milliseconds held so far, clamped to duration by UpdateActions.
        /// </summary>
        protected float timeMs;
        protected float duration;
        /// <summary>
        /// Set by a subclass's OnSetup; the base hook leaves it unchanged, zero on a fresh tile.
        /// </summary>
        protected float height;

        private float time;
        private bool touched;
        private bool hold;
        private int touchId;

        public float Time
        {
            get { return time; }
        }

        public float Bottom
        {
            get { return transform.localPosition.y; }
        }

        public float Top
        {
            get { return Bottom + height; }
        }

        public float Height
        {
            get { return height; }
        }

        public bool Touched
        {
            get { return touched; }
        }

        public bool Hold
        {
            get { return hold; }
        }

        public int TouchId
        {
            get { return touchId; }
        }

        public bool NeedUpdate
        {
            get { return hold; }
        }

        public void Setup(float time, float duration, float unitsPerMs)
        {
            this.time = time;
            this.duration = duration;
            timeMs = 0;
            touched = false;
            hold = false;
            // Must come before the collider sizing, which reads height: with the simple tile's 486
            // the box is 270 by 486, centred 243 above the bottom.
            OnSetup(unitsPerMs);
            // The collider covers the tile from its bottom, one lane wide.
            BoxCollider2D col = GetComponent<BoxCollider2D>();
            col.offset = new Vector2(0, height / 2);
            col.size = new Vector2(270, height);
        }

        public void UpdateActions(float ms)
        {
            if(!hold) {
                return;
            }
            timeMs += ms;
            // With duration 500, 490 ms held and a 20 ms frame give 510, clamped to 500.
            if(timeMs > duration) {
                timeMs = duration;
            }
            OnTouchUpdate();
        }

        public void TouchDown(int id, Vector2 pos)
        {
            touched = true;
            hold = true;
            touchId = id;
            OnTouchDown(pos);
        }

        public void TouchUp(int id)
        {
            // touched stays true, so a released tile still counts as touched.
            hold = false;
            OnTouchUp();
        }

        public virtual int score()
        {
            return 1;
        }

        protected virtual void OnTouchDown(Vector2 position)
        {
        }

        protected virtual void OnTouchUp()
        {
        }

        protected virtual void OnTouchUpdate()
        {
        }

        protected virtual void OnSetup(float unitsPerMs)
        {
        }
    }
}
