// Stand-in for the Unity engine: Transform with a parent chain, translation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPos = position, worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (!(parentValue is null)) parentValue.children.Remove(this);
            parentValue = newParent;
            if (!(newParent is null)) newParent.children.Add(this);
            // Only world position and scale survive reparenting here; Unity also keeps world
            // rotation, which this stub does not hold.
            if (worldPositionStays)
            {
                localScale = newParent is null ? worldScale : Divide(worldScale, newParent.lossyScale);
                position = worldPos;
            }
            if (wasActive != gameObject.activeInHierarchy) gameObject.Activate(!wasActive);
        }

        public Vector3 position
        {
            get { return parentValue is null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue is null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentValue is null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p) { return Divide(p - position, lossyScale); }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 s = Divide(Vector3.one, lossyScale);
                return new Matrix4x4(s, Vector3.Scale(s, -1 * position));
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
