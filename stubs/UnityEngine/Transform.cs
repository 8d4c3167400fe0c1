// Stand-in for UnityEngine.Transform: the object tree (parent, children in sibling order, Find by
// path, root) and real local/world position, rotation and scale. Enumerating a Transform gives
// its children, as in Unity. Find/GetChild on a placeholder (see EngineHost), and childCount on
// one standing for a group, make the placeholder children that its prefab would have held; paths
// look through the containers ("(field)", "field_i") that hold the objects made for a
// placeholder's fields.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        Vector3 mLocalPosition = Vector3.zero;
        Quaternion mLocalRotation = Quaternion.identity;
        Vector3 mLocalScale = Vector3.one;

        internal Transform() { }

        // --- hierarchy ---

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == (object)mParent) return;
            for (Transform t = parent; (object)t != null; t = t.mParent)
            {
                if ((object)t == this)
                {
                    Debug.LogError("Cannot set the parent of " + name + " to one of its own children.");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if ((object)mParent != null) mParent.mChildren.Remove(this);
            mParent = parent;
            if ((object)parent != null)
            {
                parent.mChildren.Add(this);
                parent.gameObject.mStandsForGroup = false;
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
                mLocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) EngineHost.RefreshLifeCycle(gameObject, wasActive);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.mParent != null) t = t.mParent;
                return t;
            }
        }

        /// <summary>The number of children. A placeholder made for a GameObject field that has
        /// held no child and carries no component stands for a group whose children the code
        /// walks: it first gets the children its prefab held (PlaceholderArrayLength of them, as
        /// arrays do; they make none themselves).</summary>
        public int childCount
        {
            get
            {
                GameObject go = gameObject;
                if (go.mStandsForGroup && mChildren.Count == 0 && go.mComponents.Count == 1)
                {
                    go.mStandsForGroup = false;
                    while (mChildren.Count < EngineHost.PlaceholderArrayLength) EngineHost.CreatePlaceholderChild(this, "Child" + mChildren.Count);
                }
                return mChildren.Count;
            }
        }

        public Transform GetChild(int index)
        {
            if (index >= mChildren.Count && index >= 0 && gameObject.mPlaceholder)
            {
                // The prefab this placeholder stands for held these children.
                while (mChildren.Count <= index) EngineHost.CreatePlaceholderChild(this, "Child" + mChildren.Count);
            }
            if (index < 0 || index >= mChildren.Count) throw new UnityException("Transform child out of bounds");
            return mChildren[index];
        }

        public Transform Find(string n)
        {
            return FindPath(n, gameObject.mPlaceholder);
        }

        public Transform FindChild(string n) { return Find(n); }

        internal Transform FindPath(string path, bool makePlaceholders)
        {
            if (path == null) return null;
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.ChildNamed(part);
                if ((object)next == null && makePlaceholders) next = EngineHost.CreatePlaceholderChild(t, part);
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        /// <summary>The direct child of that name, else one inside a placeholder's field
        /// container ("(field)", "field_i"): such containers need not be part of paths.</summary>
        internal Transform ChildNamed(string n)
        {
            foreach (Transform c in mChildren)
            {
                if (c.name == n && !c.gameObject.mNamedAfterHolder) return c;
            }
            foreach (Transform g in mChildren)
            {
                if (!g.gameObject.mFieldGroup) continue;
                foreach (Transform c in g.mChildren)
                {
                    if (c.name == n) return c;
                }
            }
            // A path written as `tree` shows it names the container by its holder's name.
            foreach (Transform c in mChildren)
            {
                if (c.name == n) return c;
            }
            return null;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; (object)t != null; t = t.mParent)
            {
                if ((object)t == (object)parent) return true;
            }
            return false;
        }

        public void SetSiblingIndex(int index)
        {
            if ((object)mParent == null) return;
            List<Transform> list = mParent.mChildren;
            list.Remove(this);
            index = Mathf.Clamp(index, 0, list.Count);
            list.Insert(index, this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

        // --- local values ---

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalRotation.eulerAngles; }
            set { mLocalRotation = Quaternion.Euler(value); }
        }

        // --- world values ---

        public Vector3 position
        {
            get { return (object)mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = (object)mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = (object)mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>World scale as the product of the local scales (exact without skew, as in Unity).</summary>
        public Vector3 lossyScale
        {
            get { return (object)mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        // --- conversions ---

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
            return (object)mParent == null ? v : mParent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (object)mParent == null ? p : mParent.InverseTransformPoint(p);
            v = Quaternion.Inverse(mLocalRotation) * (v - mLocalPosition);
            return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
        }

        // --- motion ---

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        internal void CopyLocalFrom(Transform other)
        {
            mLocalPosition = other.mLocalPosition;
            mLocalRotation = other.mLocalRotation;
            mLocalScale = other.mLocalScale;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
