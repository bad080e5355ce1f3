// Stand-in for the Unity engine (UnityEngine.Transform, RectTransform): plain C#, enough for the game's scripts to run.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Local position, scale and Euler angles. World position = parent world position + parent
    /// lossy scale * local position (rotation does not turn positions); world Euler angles are
    /// the parent's plus the local ones.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }
        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int index) { return mChildren[index]; }
        public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return mParent == null ? this : mParent.root; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Makes this the parent's last child (a scene root when parent is null). With
        /// worldPositionStays the world position, scale and angles are kept, else the local ones.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, mParent) || (parent != null && parent.IsUnder(this)))
            {
                return;
            }
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            Vector3 worldAngles = eulerAngles;
            bool wasActive = gameObject.activeInHierarchy;
            DetachRaw();
            AttachRaw(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                localScale = Divide(worldScale, mParent != null ? mParent.lossyScale : Vector3.one);
                eulerAngles = worldAngles;
            }
            LifeCycle.ActivationChanged(gameObject, wasActive);
        }

        private bool IsUnder(Transform other)
        {
            return ReferenceEquals(this, other) || (mParent != null && mParent.IsUnder(other));
        }

        internal void DetachRaw()
        {
            if (!ReferenceEquals(mParent, null))
            {
                World.RemoveRef(mParent.mChildren, this);
                mParent = null;
            }
            World.RemoveRef(World.sRoots, gameObject);
        }

        internal void AttachRaw(Transform parent)
        {
            mParent = parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.mChildren.Add(this);
            }
            else if (!gameObject.mIsAsset)
            {
                World.sRoots.Add(gameObject);
            }
        }

        /// <summary>
        /// A direct child by name, or a path of names ("A/B"); inactive children count.
        /// </summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.mChildren.Find(child => child.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public void SetAsLastSibling()
        {
            Transform parent = mParent;
            DetachRaw();
            AttachRaw(parent);
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
            set { localPosition = mParent == null ? value : Divide(value - mParent.position, mParent.lossyScale); }
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return mParent == null ? localEulerAngles : mParent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = mParent == null ? value : value - mParent.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
        }

        /// <summary>
        /// Instantiate: the original's local values.
        /// </summary>
        internal virtual void CopyPose(Transform source)
        {
            localPosition = source.localPosition;
            localScale = source.localScale;
            localEulerAngles = source.localEulerAngles;
        }
    }

    /// <summary>
    /// Every GameObject's transform. The rect values are plain values (no layout);
    /// anchoredPosition is the x and y of localPosition.
    /// </summary>
    public class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        internal override void CopyPose(Transform source)
        {
            base.CopyPose(source);
            RectTransform rect = (RectTransform)source;
            sizeDelta = rect.sizeDelta;
            anchorMin = rect.anchorMin;
            anchorMax = rect.anchorMax;
            pivot = rect.pivot;
        }
    }
}
