// Stand-in for Unity's object model: UnityEngine.Object (identity, the implicit false and
// == null of a destroyed object, Destroy/DestroyImmediate/Instantiate/DontDestroyOnLoad,
// FindObjectOfType), GameObject, Component and Behaviour. The life cycle, the deferred destroy
// and the deep copy of Instantiate are run by EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int sNextInstanceId;

        string mName = string.Empty;
        readonly int mInstanceId = System.Threading.Interlocked.Increment(ref sNextInstanceId);
        internal bool mDestroyed;
        internal bool mDestroyPending;
        internal bool mDestroying;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return mName; }
        internal virtual void SetName(string value) { mName = value; }

        /// <summary>The name as last set (GameObject.name may stand for another's, see mNamedAfterHolder).</summary>
        internal string StoredName { get { return mName; } }

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null || lhs.mDestroyed;
            bool rhsNull = (object)rhs == null || rhs.mDestroyed;
            if (lhsNull && rhsNull) return true;
            if (lhsNull || rhsNull) return false;
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, other as Object);
        }

        public override int GetHashCode() { return mInstanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Copy of a non-GameObject object (material, texture, clip ...): same data, new identity.</summary>
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            System.Reflection.FieldInfo idField = typeof(Object).GetField("mInstanceId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            idField.SetValue(copy, System.Threading.Interlocked.Increment(ref sNextInstanceId));
            copy.mName = mName + "(Clone)";
            copy.mDestroyed = false;
            copy.mDestroyPending = false;
            return copy;
        }

        /// <summary>Destroys the object at the end of the current frame (or after t seconds), as Unity does.</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if ((object)obj == null) return;
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).gameObject;
            if ((object)go == null) return;
            go.transform.root.gameObject.mDontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return EngineHost.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return EngineHost.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineHost.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)EngineHost.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)EngineHost.Instantiate(original, null, true, position, rotation);
        }

        /// <summary>First live component of the type on an active object (scene objects only, not assets).</summary>
        static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                Component c = go.GetComponentNoPlaceholder(type);
                if ((object)c != null && (!(c is Behaviour) || ((Behaviour)c).enabled)) return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        /// <summary>The live components of the type on active objects (scene objects only).</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.mComponents)
                {
                    T t = c as T;
                    if ((object)t != null && !c.mDestroyed) found.Add(t);
                }
            }
            return found.ToArray();
        }

    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject sPendingOwner;

        internal GameObject mGameObject;

        public Component()
        {
            // Components are made by AddComponent: the owner is known while the constructor runs.
            mGameObject = sPendingOwner;
        }

        /// <summary>Gives an engine component on a placeholder the assets its prefab held
        /// (materials, mesh, controller ...); see EngineHost.</summary>
        internal virtual void FillAsPlaceholder() { }

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return (object)mGameObject == null ? null : mGameObject.transform; } }

        public string tag { get { return mGameObject.tag; } }

        internal override string GetName() { return (object)mGameObject == null ? base.GetName() : mGameObject.name; }
        internal override void SetName(string value) { if ((object)mGameObject == null) base.SetName(value); else mGameObject.name = value; }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if ((object)mGameObject != null && !mDestroyed) EngineHost.RefreshLifeCycle(mGameObject, false);
            }
        }

        public bool isActiveAndEnabled { get { return mEnabled && (object)mGameObject != null && mGameObject.activeInHierarchy; } }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;
        internal bool mDontDestroyOnLoad;
        /// <summary>Stands for a prefab/scene object the engine would have loaded (see EngineHost).</summary>
        internal bool mPlaceholder;
        /// <summary>A placeholder's container "(field)" or "field_i" holding the object made for
        /// one field or array element: paths look through it (see Transform.Find).</summary>
        internal bool mFieldGroup;
        /// <summary>A single field's container: it is part of the object holding the field and
        /// bears that object's name until the code names it (see EngineHost.FieldChild).</summary>
        internal bool mNamedAfterHolder;
        /// <summary>A placeholder made for a GameObject/Transform field (not an array element: a
        /// slot of its own): while it has held no child
        /// and carries no component, reading its childCount gives it the children its prefab
        /// held (see Transform.childCount).</summary>
        internal bool mStandsForGroup;
        /// <summary>An asset (loaded prefab): not in the scene, no life cycle until instantiated.</summary>
        internal bool mIsAsset;
        string mTag = "Untagged";
        int mLayer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            mIsAsset = isAsset;
            mTransform = (Transform)EngineHost.CreateComponent(this, typeof(Transform));
            mComponents.Add(mTransform);
            EngineHost.Register(this);
        }

        internal override string GetName()
        {
            if (mNamedAfterHolder && (object)mTransform != null && (object)mTransform.mParent != null) return mTransform.mParent.gameObject.name;
            return base.GetName();
        }

        internal override void SetName(string value)
        {
            mNamedAfterHolder = false;
            base.SetName(value);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (mDestroyed || mIsAsset) return false;
                for (Transform t = mTransform; (object)t != null; t = t.mParent)
                {
                    if (!t.mGameObject.mActiveSelf) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value || mDestroyed) return;
            mActiveSelf = value;
            EngineHost.RefreshLifeCycle(this, !value);
        }

        public string tag
        {
            get { return mTag; }
            set { mTag = value ?? "Untagged"; }
        }

        public int layer
        {
            get { return mLayer; }
            set { mLayer = value; }
        }

        public bool CompareTag(string tag) { return mTag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            return EngineHost.AddComponent(this, componentType, false);
        }

        internal Component GetComponentNoPlaceholder(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        /// <summary>The component of that type; a placeholder lacking one adds it (see
        /// EngineHost), unless it is a game script that one of its parents carries: the prefab
        /// had it on that parent, and the code asks the tapped part first, then its parents.</summary>
        public Component GetComponent(Type type)
        {
            if (mPlaceholder && (object)GetComponentNoPlaceholder(type) == null && type.Assembly.GetName().Name == "Assembly-CSharp")
            {
                for (Transform t = mTransform.mParent; (object)t != null; t = t.mParent)
                {
                    if ((object)t.mGameObject.GetComponentNoPlaceholder(type) != null) return null;
                }
            }
            return PlaceholderComponent(type);
        }

        /// <summary>The component of that type; a placeholder lacking one adds it.</summary>
        internal Component PlaceholderComponent(Type type)
        {
            Component c = GetComponentNoPlaceholder(type);
            if ((object)c == null && mPlaceholder) c = EngineHost.AddPlaceholderComponent(this, type);
            else if ((object)c != null && mPlaceholder) EngineHost.FillPendingPlaceholder(c);
            return c;
        }

        public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

        internal Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component c = FindInChildren(mTransform, type, includeInactive);
            // The prefab held it on a child (named here after the type).
            if ((object)c == null && mPlaceholder) c = EngineHost.CreatePlaceholderChild(mTransform, type.Name).gameObject.PlaceholderComponent(type);
            else if ((object)c != null && c.mGameObject.mPlaceholder) EngineHost.FillPendingPlaceholder(c);
            return c;
        }

        static Component FindInChildren(Transform t, Type type, bool includeInactive)
        {
            if (!includeInactive && !t.mGameObject.activeInHierarchy && !t.mGameObject.mIsAsset) return null;
            Component c = t.mGameObject.GetComponentNoPlaceholder(type);
            if ((object)c != null) return c;
            foreach (Transform child in t.mChildren.ToArray())
            {
                c = FindInChildren(child, type, includeInactive);
                if ((object)c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(mTransform, typeof(T), includeInactive, c => found.Add((T)(object)c));
            return found.ToArray();
        }

        static void CollectInChildren(Transform t, Type type, bool includeInactive, Action<Component> add)
        {
            if (!includeInactive && !t.mGameObject.activeInHierarchy && !t.mGameObject.mIsAsset) return;
            foreach (Component c in t.mGameObject.mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c)) add(c);
            }
            foreach (Transform child in t.mChildren.ToArray()) CollectInChildren(child, type, includeInactive, add);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; (object)t != null; t = t.mParent)
            {
                if (!t.mGameObject.activeInHierarchy && !t.mGameObject.mIsAsset) continue;
                Component c = t.mGameObject.GetComponentNoPlaceholder(typeof(T));
                if ((object)c != null) return (T)(object)c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = EngineHost.SendMessage(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Finds an active scene object by name; a name with '/' is a path (a leading '/' means
        /// the first part is a root object).
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool fromRoot = name.StartsWith("/");
            string path = fromRoot ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (go.mNamedAfterHolder || go.name != first || (fromRoot && (object)go.mTransform.mParent != null)) continue;
                if (!go.activeInHierarchy) continue;
                if (rest == null) return go;
                Transform found = go.mTransform.FindPath(rest, false);
                if ((object)found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }
    }
}
