// Stand-in for the Unity engine (UnityEngine.CoreModule): Transform and RectTransform. Positions are
// plain offsets from the parent; rotation and scale do not move children.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        /// <summary>
        /// With no parent this does nothing and GetSiblingIndex gives 0, unlike Unity, which orders
        /// the root objects of the scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                return;
            }
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p is null ? parentTransform is null : ReferenceEquals(p, parentTransform))
            {
                return;
            }
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            Attach(p);
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.ActivationChanged(gameObject, was);
        }

        /// <summary>Moves this transform under p without any message.</summary>
        internal void Attach(Transform p)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
        }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        /// <summary>Puts another transform in this one's place: parent, children, position.</summary>
        internal void ReplaceWith(Transform other)
        {
            other.gameObject = gameObject;
            other.localPosition = localPosition;
            other.localScale = localScale;
            other.parentTransform = parentTransform;
            if (parentTransform != null)
            {
                List<Transform> list = parentTransform.children;
                list[list.IndexOf(this)] = other;
            }
            foreach (Transform c in children)
            {
                c.parentTransform = other;
            }
            other.children.AddRange(children);
            children.Clear();
            List<Component> comps = gameObject.components;
            comps[comps.IndexOf(this)] = other;
            gameObject.transform = other;
        }

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            Transform t = (Transform)copy;
            t.localPosition = localPosition;
            t.localScale = localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax = new Vector2(1, 1);
        /// <summary>
        /// offsetMin, offsetMax and sizeDelta are separate fields here, so setting one leaves the
        /// others as they were, unlike Unity, where they are linked through the anchors.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// Simply aliases localPosition, unlike Unity, where it is measured from the anchor
        /// reference point.
        /// </summary>
        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            base.CopyTo(copy, cloner);
            RectTransform r = (RectTransform)copy;
            r.anchorMin = anchorMin;
            r.anchorMax = anchorMax;
            r.offsetMin = offsetMin;
            r.offsetMax = offsetMax;
            r.pivot = pivot;
            r.sizeDelta = sizeDelta;
        }
    }
}
