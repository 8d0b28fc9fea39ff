/*
 * A tile spanning a held note. Setup stretches its background and guide line to the note's length;
 * while held, the tail fills and the head marker rises as timeMs advances. Its score counts the
 * 486-unit blocks of its height that were covered.
 */
using UnityEngine;
using DG.Tweening.Plugins.Options;
using DG.Tweening;

namespace Brasanix
{
    public class PSLongNote : PSNote
    {
        [SerializeField]
        private SpriteRenderer noteBg;
        [SerializeField]
        private SpriteRenderer line;
        [SerializeField]
        private GameObject noteHead;
        [SerializeField]
        private SpriteRenderer noteTail;
        [SerializeField]
        private GameObject blinkAnimation;

        const float DOT_MARGIN = 120;

        private Vector3 scale;
        private Vector3 pos;
        private float sy;


        /// <summary>
        /// Starts timeMs from where the tap landed: the distance above the tile's bottom, minus
        /// 486, over the height, clamped at 0. With a height of 1000 and a tap 600 above the
        /// bottom, timeMs becomes 0.114 * duration.
        /// </summary>
        protected override void OnTouchDown(Vector2 position)
        {
            float y = (position.y - noteBg.bounds.min.y - 486f) / height;
            if(y < 0) {
                y = 0;
            }
            timeMs = duration * y;
            noteTail.gameObject.SetActive(true);
            noteHead.SetActive(true);
            blinkAnimation.SetActive(true);

            OnTouchUpdate();
        }

        protected override void OnTouchUp()
        {
            blinkAnimation.SetActive(false);
        }

        protected override void OnTouchUpdate()
        {
            // Once the tail passes (height - 120) / height, e.g. 0.88 for a height of 1000, it
            // fills the tile and the head and blink are hidden.
            float tailFraction = timeMs / duration + 366f / height;
            float marginHeight = (height - DOT_MARGIN) / height;
            if(tailFraction > marginHeight) {
                tailFraction = 1;
                noteHead.SetActive(false);
                blinkAnimation.SetActive(false);
            } else {
                float headFraction = timeMs / duration + 486f / height;
                if(headFraction > 1) {
                    headFraction = 1;
                }
                pos.y = height * headFraction;
                noteHead.transform.localPosition = pos;
            }
            scale.y = sy * tailFraction;
            noteTail.transform.localScale = scale;
            pos.y = height * tailFraction / 2;
            noteTail.transform.localPosition = pos;
        }

        /// <summary>
        /// height = unitsPerMs * duration. The background is scaled so its height matches the tile
        /// when its width is 270 units. sy keeps that full y-scale for the tail, which starts at 0.
        /// The guide line covers everything above the 120-unit margin.
        /// </summary>
        protected override void OnSetup(float unitsPerMs)
        {
            noteTail.gameObject.SetActive(false);
            noteHead.SetActive(false);
            blinkAnimation.SetActive(false);
            height = unitsPerMs * duration;

            float k;
            k = noteBg.bounds.size.x / 270f;
            float bgHeight = noteBg.bounds.size.y / k;
            float k2 = height / bgHeight;
            scale = noteBg.transform.localScale;
            scale.y *= k2;
            noteBg.transform.localScale = scale;
            pos = noteBg.transform.localPosition;
            pos.y = height / 2;
            noteBg.transform.localPosition = pos;

            pos = noteTail.transform.localPosition;
            sy = scale.y;
            scale.y = 0;
            scale.x = noteTail.transform.localScale.x;
            noteTail.transform.localScale = scale;

            k = line.bounds.size.x / 3.2142856f;
            float lineHeight = line.bounds.size.y / k;
            k2 = (height - DOT_MARGIN) / lineHeight;
            Vector3 lineScale = line.transform.localScale;
            lineScale.y *= k2;
            line.transform.localScale = lineScale;
            Vector3 linePos = line.transform.localPosition;
            linePos.y = (height - DOT_MARGIN) / 2 + DOT_MARGIN;
            line.transform.localPosition = linePos;
        }

        public override int score()
        {
            // Score is ceil(held height + 486, over 486). With a height of 1458, holding it fully
            // gives 4, and holding half gives ceil(2.5) = 3.
            float heldFraction = timeMs / duration + 486f / height;
            return (int)Mathf.Ceil(heldFraction * height / 486f);
        }
    }
}
