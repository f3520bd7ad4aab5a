// Stand-in for the Unity engine (UnityEngine): Transform (the scene tree, position, scale, rotation) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Place of an object in the tree and in space. Positions go through the parents' translation and scale;
    /// rotations add up as Euler angles and do not turn positions.</summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localEuler;

        internal Transform()
        {
        }

        #region Hierarchy

        /// <summary>The parent; setting it keeps the world position.</summary>
        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        /// <summary>The topmost transform of the tree.</summary>
        public Transform root => _parent == null ? this : _parent.root;

        /// <summary>The number of children.</summary>
        public int childCount => _children.Count;

        /// <summary>The child at the index, in sibling order.</summary>
        public Transform GetChild(int index) => _children[index];

        /// <summary>Sets the parent (null: a root); worldPositionStays keeps the world position, scale and rotation,
        /// otherwise the local ones are kept. The moved tree gets OnEnable/OnDisable as its activity changes.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            SetParentCore(parent, worldPositionStays);
            Host.RefreshTree(gameObject);
        }

        internal void SetParentCore(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent) return;
            for (Transform t = parent; t != null; t = t._parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child.");
                    return;
                }
            }
            Vector3 worldPosition = position, worldScale = lossyScale, worldEuler = eulerAngles;
            Siblings.Remove(this);
            _parent = parent;
            Siblings.Add(this);
            if (!worldPositionStays) return;
            position = worldPosition;
            Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
            localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            eulerAngles = worldEuler;
        }

        /// <summary>Takes the transform out of its parent's children (or the roots), before its object is destroyed.</summary>
        internal void Detach()
        {
            Siblings.Remove(this);
            _parent = null;
        }

        private List<Transform> Siblings => _parent != null ? _parent._children : Host.Roots;

        /// <summary>The index among the parent's children (among the roots for a root).</summary>
        public int GetSiblingIndex() => Siblings.IndexOf(this);

        /// <summary>Moves the transform to the index among its siblings.</summary>
        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
        }

        /// <summary>Moves the transform last among its siblings.</summary>
        public void SetAsLastSibling() => SetSiblingIndex(Siblings.Count);

        /// <summary>A descendant by a path of child names separated by '/' (inactive ones too); null when missing.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        #endregion

        #region Space

        /// <summary>Position relative to the parent.</summary>
        public Vector3 localPosition { get; set; }

        /// <summary>Position in the world, through the parents' translation and scale.</summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        /// <summary>Scale relative to the parent.</summary>
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Scale in the world: the product of the scales up the chain.</summary>
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        /// <summary>Rotation in the world: the Euler angles summed up the chain.</summary>
        public Vector3 eulerAngles
        {
            get => _parent == null ? _localEuler : _parent.eulerAngles + _localEuler;
            set => _localEuler = _parent == null ? value : value - _parent.eulerAngles;
        }

        /// <summary>Rotation in the world.</summary>
        public Quaternion rotation
        {
            get => Quaternion.Euler(eulerAngles);
            set => eulerAngles = value.eulerAngles;
        }

        /// <summary>Moves by the given amount in world units.</summary>
        public void Translate(Vector3 translation) => position += translation;

        /// <summary>Moves by the given amounts in world units.</summary>
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        /// <summary>A point from this transform's local space into the world.</summary>
        public Vector3 TransformPoint(Vector3 position) => this.position + Vector3.Scale(lossyScale, position);

        /// <summary>A world point into this transform's local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 d = position - this.position, s = lossyScale;
            return new Vector3(Divide(d.x, s.x), Divide(d.y, s.y), Divide(d.z, s.z));
        }

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        /// <summary>Copies the local placement (and a RectTransform's layout) from another transform.</summary>
        internal virtual void CopyLocalFrom(Transform other)
        {
            localPosition = other.localPosition;
            _localEuler = other._localEuler;
            localScale = other.localScale;
        }

        #endregion
    }

    /// <summary>The transform of a UI object: a rectangle sized by sizeDelta around its centre, anchored to its parent.</summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        /// <summary>Size relative to the anchors' span (the size itself when the anchors meet); 100 x 100 by default.</summary>
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>Lower-left anchor, as a fraction of the parent's rectangle.</summary>
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Upper-right anchor, as a fraction of the parent's rectangle.</summary>
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>The centre's position (the x and y of localPosition).</summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>The lower-left corner relative to the lower-left anchor.</summary>
        public Vector2 offsetMin
        {
            get => anchoredPosition - sizeDelta * 0.5f;
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += offset * 0.5f;
            }
        }

        /// <summary>The upper-right corner relative to the upper-right anchor.</summary>
        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta * 0.5f;
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += offset * 0.5f;
            }
        }

        /// <summary>The rectangle in local space, around the centre: sizeDelta plus the anchors' span of the parent's rectangle.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = _parent is RectTransform p ? new Vector2(p.rect.width, p.rect.height) : Vector2.zero;
                Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, parentSize);
                return new Rect(-size.x / 2f, -size.y / 2f, size.x, size.y);
            }
        }

        internal override void CopyLocalFrom(Transform other)
        {
            base.CopyLocalFrom(other);
            if (other is not RectTransform r) return;
            sizeDelta = r.sizeDelta;
            anchorMin = r.anchorMin;
            anchorMax = r.anchorMax;
        }
    }
}
