// Stands in for the Unity engine: Transform (local values and a parent; world values derived),
// RectTransform (plain UI values, positions in screen pixels) and RectTransformUtility.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        Transform m_Parent;
        List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// The world scale, ignoring rotation.
        public Vector3 lossyScale
        {
            get { return m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 position
        {
            get
            {
                return m_Parent is null ? m_LocalPosition
                    : m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
            }
            set
            {
                m_LocalPosition = m_Parent is null ? value
                    : Vector3.Scale(Inverse(m_Parent.lossyScale), Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position));
            }
        }

        public Quaternion rotation
        {
            get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// Set: turns about z so that up points along the vector.
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            // The z part of the vector is ignored here; Unity sets the rotation that turns up onto
            // the whole vector, so a vector with a z part tilts the object out of the plane there.
            set { rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// Set keeps the world position, rotation and scale.
        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return m_Parent is null ? this : m_Parent.root; } }
        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t is not null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    throw new System.ArgumentException("Can't parent " + name + " under itself");
                }
            }
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            AttachTo(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = m_Parent is null ? worldScale : Vector3.Scale(Inverse(m_Parent.lossyScale), worldScale);
            }
            Engine.SyncTree(gameObject);
        }

        /// Moves under the parent, keeping the local values.
        internal void AttachTo(Transform parent)
        {
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
        }

        /// Local space: rotation = rotation * Euler.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers.x, eulers.y, eulers.z);
        }

        static Vector3 Inverse(Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
        }
    }

    /// UI transform: plain stored values; its position is in screen pixels (1080 x 1920).
    public sealed class RectTransform : Transform
    {
        [field: SerializeField] public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        [field: SerializeField] public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        [field: SerializeField] public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        [field: SerializeField] public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Here this value is stored apart from position, so setting it moves nothing; in Unity it
        /// places the rect relative to its anchors and so changes its position.
        /// </summary>
        [field: SerializeField] public Vector2 anchoredPosition { get; set; }

        /// Screen pixels: position - pivot * sizeDelta .. position + (1 - pivot) * sizeDelta.
        internal bool Holds(Vector2 point)
        {
            Vector2 p = position;
            float left = p.x - pivot.x * sizeDelta.x, bottom = p.y - pivot.y * sizeDelta.y;
            return point.x >= left && point.x <= left + sizeDelta.x && point.y >= bottom && point.y <= bottom + sizeDelta.y;
        }
    }

    public static class RectTransformUtility
    {
        /// The screen point minus the rect's position; always true.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera, rotation and scale play no part here; Unity projects the point through
            // the camera onto the rect's plane and gives it in the rect's own local space.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
