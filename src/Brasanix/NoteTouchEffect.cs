using UnityEngine;

namespace Brasanix
{
    /// <summary>
    /// Shows a touch effect where a tile is touched, until the touch ends.
    /// </summary>
    public class NoteTouchEffect : MonoBehaviour
    {
        [SerializeField]
        private GameObject effect;

        public void OnTouchDown(Vector3 pos)
        {
            effect.transform.position = pos;
            effect.SetActive(true);
        }

        public void OnTouchUp()
        {
            effect.SetActive(false);
        }
    }
}
