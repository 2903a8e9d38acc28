// Stand-in for the Unity engine: Transform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale of a GameObject, and its place in the hierarchy.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform ParentTransform;
        internal readonly List<Transform> Children = new List<Transform>();
        private Vector3 _localPosition = Vector3.zero;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal Transform()
        {
        }

        /// <summary>Moves parent and children over from a Transform that this one replaces.</summary>
        internal void TakeHierarchyFrom(Transform old)
        {
            Vector3 oldLocalPosition = old.GetLocalPosition();
            ParentTransform = old.ParentTransform;
            SetLocalPosition(oldLocalPosition);
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            if (ParentTransform != null)
            {
                ParentTransform.Children[ParentTransform.Children.IndexOf(old)] = this;
            }
            foreach (Transform child in old.Children)
            {
                child.ParentTransform = this;
                Children.Add(child);
            }
            old.Children.Clear();
            old.ParentTransform = null;
        }

        /// <summary>Copies the local placement of another transform (Instantiate).</summary>
        internal virtual void CopyLocalFrom(Transform source)
        {
            _localPosition = source._localPosition;
            _localRotation = source._localRotation;
            _localScale = source._localScale;
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set
            {
                SetLocalPosition(value);
            }
        }

        internal virtual Vector3 GetLocalPosition()
        {
            return _localPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            _localPosition = value;
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set
            {
                _localRotation = value;
            }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set
            {
                _localScale = value;
            }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return ParentTransform == null ? GetLocalPosition() : ParentTransform.TransformPoint(GetLocalPosition()); }
            set { localPosition = ParentTransform == null ? value : ParentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ParentTransform == null ? _localRotation : ParentTransform.rotation * _localRotation; }
            set { localRotation = ParentTransform == null ? value : Quaternion.Inverse(ParentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return ParentTransform == null ? _localScale : Vector3.Scale(ParentTransform.lossyScale, _localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return ParentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == ParentTransform)
            {
                return;
            }
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot make a transform a child of itself or of its own child.");
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            RectTransform rectTransform = this as RectTransform;
            Vector2 rectSize = rectTransform == null ? Vector2.zero : rectTransform.rect.size;
            bool wasActive = GameObjectOwner.activeInHierarchy;
            if (ParentTransform != null)
            {
                ParentTransform.Children.Remove(this);
            }
            ParentTransform = parent;
            if (parent != null)
            {
                parent.Children.Add(this);
                if (parent.GameObjectOwner.SceneHandle != GameObjectOwner.SceneHandle)
                {
                    GameObjectOwner.MoveToScene(parent.GameObjectOwner.SceneHandle);
                }
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(SafeDivide(worldScale.x, parentScale.x), SafeDivide(worldScale.y, parentScale.y), SafeDivide(worldScale.z, parentScale.z));
                // A RectTransform keeps its world rect: its pivot where it was, its size against the new parent.
                if (rectTransform != null)
                {
                    rectTransform.SetSize(rectSize);
                }
            }
            EngineLoop.HierarchyActivityChanged(GameObjectOwner, wasActive);
        }

        private static float SafeDivide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return Children[index];
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.Children)
                {
                    if (child.GameObjectOwner.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex()
        {
            return ParentTransform == null ? GameObjectOwner.RootIndex() : ParentTransform.Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // In this stub a root transform keeps its place because the call returns at once,
            // whereas Unity reorders root objects among the scene's roots. For the same reason,
            // SetAsLastSibling on a root does nothing here.
            if (ParentTransform == null)
            {
                return;
            }
            List<Transform> siblings = ParentTransform.Children;
            siblings.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > siblings.Count)
            {
                index = siblings.Count;
            }
            siblings.Insert(index, this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.ParentTransform)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = _localRotation * Vector3.Scale(_localScale, position) + GetLocalPosition();
            return ParentTransform == null ? p : ParentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = ParentTransform == null ? position : ParentTransform.InverseTransformPoint(position);
            p = Quaternion.Inverse(_localRotation) * (p - GetLocalPosition());
            return new Vector3(SafeDivide(p.x, _localScale.x), SafeDivide(p.y, _localScale.y), SafeDivide(p.z, _localScale.z));
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        public IEnumerator GetEnumerator()
        {
            // This stub enumerates a copy of the child list, so reparenting or removing children
            // inside a foreach still visits every child that was there at the start. Unity's
            // enumerator reads the live children by index, where such changes can skip some.
            return new List<Transform>(Children).GetEnumerator();
        }

        /// <summary>This transform and all below it, depth first, parents before children.</summary>
        internal List<Transform> SelfAndDescendants()
        {
            List<Transform> list = new List<Transform>();
            AddSelfAndDescendants(list);
            return list;
        }

        private void AddSelfAndDescendants(List<Transform> list)
        {
            list.Add(this);
            foreach (Transform child in Children)
            {
                child.AddSelfAndDescendants(list);
            }
        }
    }
}
