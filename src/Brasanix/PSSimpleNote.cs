using UnityEngine;

namespace Brasanix
{
    /// <summary>
    /// Tile for notes shorter than a beat: one tile high, greyed once touched.
    /// </summary>
    public class PSSimpleNote : PSNote
    {
        [SerializeField]
        private SpriteRenderer noteBg;

        protected override void OnSetup(float unitsPerMs)
        {
            height = 486f;
            noteBg.color = Color.black;
        }

        protected override void OnTouchDown(Vector2 position)
        {
            noteBg.color = Color.gray;
        }
    }
}
