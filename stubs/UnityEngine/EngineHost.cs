// Stand-in for the Unity player loop (the native engine core that runs scripts): the object
// registry, the MonoBehaviour life cycle, coroutines, Invoke, the deferred Destroy, the deep copy
// of Instantiate, pending scene loads and the placeholders that stand for prefab content.
// This class is the stand-in's own (not Unity API): the host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The engine's player loop, driven by the host program (stubs/Player, tests).
    /// <para>Host API:</para>
    /// <list type="bullet">
    /// <item><c>Step(float deltaSeconds)</c>: runs one frame: advances Time (scaled by
    /// Time.timeScale), performs pending scene loads, calls Start on new behaviours, FixedUpdate
    /// and the trigger messages (as many fixed steps as fit), Update, due Invokes, coroutines, the
    /// animators, LateUpdate, end-of-frame
    /// coroutines and the deferred destroys.</item>
    /// <item><c>SetBuildScenes(params string[] names)</c>: the build's scene list (build index =
    /// position); a scene loaded by a name not in it is appended with the next index.</item>
    /// <item><c>SceneBuilder</c>: called for each loaded scene after the old scene's objects
    /// are destroyed and before SceneManager.sceneLoaded; the host creates the scene's objects in
    /// it (scenes are not written).</item>
    /// <item><c>CreatePlaceholder(name, parent)</c>: a scene object standing for one the scene
    /// file held: asked for a component it lacks (GetComponent and kin) it adds a blank one whose
    /// serialized fields are filled with placeholder children (a prefab named N gives N_View
    /// for a base class of it); GetComponentInChildren adds a missing one on a child named after
    /// the type; Transform.Find/GetChild on it make placeholder children. Objects made with new
    /// GameObject/AddComponent are plain. So a script that the scene carries is added with
    /// GetComponent&lt;T&gt;() on the placeholder (it comes with its serialized fields filled, as
    /// the scene file held them); AddComponent adds it plain, as the code's own AddComponent
    /// does. <c>IsFieldContainer(t)</c>: t only holds the objects made for a field (paths look
    /// through it).</item>
    /// <item><c>PrefabArrayLength</c>, <c>PrefabContent</c>: the host's knowledge of the
    /// prefabs' content: the length of a placeholder's empty array field (when it knows it),
    /// and what a placeholder's component is given once its fields are filled (names, hidden
    /// parts). <c>EndPlaceholder(go)</c>: the object holds all its prefab held.</item>
    /// <item><c>PlaceholderAnimatorController</c>: the controller (states and clips, made with
    /// <c>AnimatorController</c>) that a placeholder's Animator holds, as the prefab held it.</item>
    /// <item><c>PersistentDataPath</c>: the folder of Application.persistentDataPath (PlayerPrefs
    /// file); <c>ResourcesPath</c>: folder whose files Resources.Load returns as TextAssets.</item>
    /// <item><c>Pause(bool paused)</c>: the app goes to the background / comes back
    /// (OnApplicationPause; PlayerPrefs saved on pause).</item>
    /// <item><c>Press(screenPoint, frames)</c>: the pointer pressed at a screen point, as the
    /// device reports it to Input (the mouse's left button): down from the next frame, held for
    /// that many frames, then released. <c>PointAt(screenPoint)</c>: the pointer moved to a
    /// screen point with no press, where a touch that the host hands NGUI itself lands.</item>
    /// <item><c>Quit()</c>: ends the app (OnApplicationQuit, PlayerPrefs saved, every object
    /// destroyed). <c>Restart()</c>: starts the app again (every object destroyed, the first
    /// scene loaded). <c>QuitRequested</c>: set by Application.Quit and Quit(). <c>OpenedUrls</c>: what
    /// Application.OpenURL was given. <c>NativeCalls</c>: the Java calls (AndroidJavaObject).
    /// <c>Clipboard</c>: what TextEditor.Copy copied.</item>
    /// <item><c>ExceptionCount</c>/<c>LastException</c>: exceptions thrown by scripts (logged
    /// and swallowed, as Unity does).</item>
    /// </list>
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Number of elements given to an empty or null array/List field of a
        /// placeholder component (the prefab's content is unknown). The views read fixed indexes
        /// up to 7 in such slot arrays (stars, tabs, team slots), so 8 covers them; arrays that
        /// the field's initializer already sizes (new GameObject[9], new Transform[12]) keep
        /// their size and get their empty slots filled.</summary>
        public static int PlaceholderArrayLength = 8;

        const int MaxFillDepth = 3;
        const int MaxFixedStepsPerFrame = 17;

        static readonly List<GameObject> sObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> sInvokes = new List<InvokeEntry>();
        static readonly List<Object> sPendingDestroys = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> sTimedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<Component> sFillPending = new HashSet<Component>();
        static readonly List<Type> sFillPath = new List<Type>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>>[] sMethods =
        {
            new Dictionary<Type, Dictionary<string, MethodInfo>>(),
            new Dictionary<Type, Dictionary<string, MethodInfo>>()
        };
        static float sFixedAccumulator;

        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public bool Cancelled;
        }

        // ------------------------------------------------------------------ host API

        /// <summary>Called for each scene that is loaded, before SceneManager.sceneLoaded: the
        /// host creates the scene's objects here.</summary>
        public static Action<Scene, LoadSceneMode> SceneBuilder;

        /// <summary>The length of an empty array field of a placeholder's component as its prefab
        /// held it, when the host knows it (0: unknown, PlaceholderArrayLength elements).</summary>
        public static Func<FieldInfo, int> PrefabArrayLength;

        /// <summary>Called for a placeholder's component once its fields are filled (before its
        /// Awake), and with the Transform of a loaded prefab's placeholder: the host gives it the
        /// content its prefab held beyond blank objects.</summary>
        public static Action<Component> PrefabContent;

        /// <summary>The controller a placeholder's Animator holds (prefab content: the model's
        /// states and clips), given for the Animator's object; null for a blank controller (no
        /// states: a played state stays). The host builds it with AnimatorController.</summary>
        public static Func<GameObject, RuntimeAnimatorController> PlaceholderAnimatorController;

        /// <summary>A controller whose states each play a clip of clipLength seconds (states maps
        /// a state to its clip's name; states naming one clip share it): the animator starts in
        /// defaultState, a state in looping plays its clip over and over, any other goes to
        /// defaultState once its clip has played.</summary>
        public static RuntimeAnimatorController AnimatorController(string name, string defaultState, IDictionary<string, string> states, ICollection<string> looping, float clipLength)
        {
            return AnimatorControllers.Create(name, defaultState, states, looping, clipLength);
        }

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions thrown by script callbacks (logged and swallowed as in Unity).</summary>
        public static int ExceptionCount { get; private set; }

        public static Exception LastException { get; private set; }

        /// <summary>Folder returned by Application.persistentDataPath (holds the PlayerPrefs
        /// file). Default: ~/.local/share/UnityStandIn/&lt;productName&gt; (or the platform's
        /// local application data folder). Setting it reloads PlayerPrefs from the new folder.</summary>
        public static string PersistentDataPath
        {
            get { return Application.sPersistentDataPath; }
            set
            {
                Application.sPersistentDataPath = value;
                PlayerPrefs.Reload();
            }
        }

        /// <summary>Folder searched by Resources.Load for real files (path + any extension),
        /// returned as TextAssets. Default: Data/Resources beside the program.</summary>
        public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Data", "Resources");

        /// <summary>True for a container that holds the objects made for a placeholder's field
        /// ("(field)", "field_i"): paths look through it, so a host listing the tree may too.</summary>
        public static bool IsFieldContainer(Transform t)
        {
            return (object)t != null && t.gameObject.mFieldGroup;
        }

        /// <summary>The scene the app starts with (the host's start scene); null: scene 0.</summary>
        public static string FirstScene;

        /// <summary>Sets the build's scene list: build index = position in the list.</summary>
        public static void SetBuildScenes(params string[] names)
        {
            SceneManager.sBuildScenes.Clear();
            SceneManager.sBuildScenes.AddRange(names);
        }

        /// <summary>A scene object standing for one that the scene held (see the class summary).</summary>
        public static GameObject CreatePlaceholder(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.mPlaceholder = true;
            if ((object)parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>The object holds all its prefab held: asked for a component or child it
        /// lacks, it answers as a plain object does (null), no longer as a placeholder.</summary>
        public static void EndPlaceholder(GameObject go)
        {
            go.mPlaceholder = false;
        }

        /// <summary>Runs one frame of deltaSeconds (real seconds; scaled by Time.timeScale).</summary>
        public static void Step(float deltaSeconds)
        {
            if (deltaSeconds < 0f) deltaSeconds = 0f;
            Time.sFrameCount++;
            Time.sUnscaledDeltaTime = deltaSeconds;
            Time.sRealtime += deltaSeconds;
            Time.sDeltaTime = deltaSeconds * Time.timeScale;
            Time.sTime += Time.sDeltaTime;
            Input.NextFrame();

            SceneManager.ProcessPendingLoads();
            RunPosted();
            RunStarts();

            // FixedUpdate: as many fixed steps as the scaled time allows.
            sFixedAccumulator += Time.sDeltaTime;
            int steps = 0;
            while (sFixedAccumulator >= Time.fixedDeltaTime && steps < MaxFixedStepsPerFrame)
            {
                sFixedAccumulator -= Time.fixedDeltaTime;
                Time.sFixedTime += Time.fixedDeltaTime;
                steps++;
                Time.sInFixedStep = true;
                try
                {
                    CallAll("FixedUpdate");
                    Physics.SendTriggerMessages();
                }
                finally
                {
                    Time.sInFixedStep = false;
                }
            }
            if (steps == MaxFixedStepsPerFrame) sFixedAccumulator = 0f;

            CallAll("Update");
            RunInvokes();
            RunCoroutines(Phase.Update);
            Animator.UpdateAll();
            RunStarts();
            CallAll("LateUpdate");
            RunTimedDestroys();
            ProcessDestroys();
            RunCoroutines(Phase.EndOfFrame);
            ProcessDestroys();
        }

        /// <summary>What TextEditor.Copy put on the clipboard.</summary>
        public static string Clipboard { get; internal set; }

        /// <summary>The calls that reached the native side through AndroidJavaObject /
        /// AndroidJavaClass (Call, CallStatic), oldest first: "class.Method(arg, arg, ...)".</summary>
        public static IList<string> NativeCalls { get { return AndroidJavaObject.sCalls.AsReadOnly(); } }

        /// <summary>URLs passed to Application.OpenURL (recorded, not opened), oldest first.</summary>
        public static IList<string> OpenedUrls { get { return Application.OpenedUrls.AsReadOnly(); } }

        static readonly List<Action> sPosted = new List<Action>();

        /// <summary>Runs the action at the start of the next frame (engine callbacks that Unity
        /// delivers later, e.g. the store's answers).</summary>
        internal static void Post(Action action) { sPosted.Add(action); }

        static void RunPosted()
        {
            Action[] batch = sPosted.ToArray();
            sPosted.Clear();
            foreach (Action a in batch)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    ReportException(e);
                }
            }
        }

        /// <summary>Ends the application as the player does: OnApplicationQuit to every
        /// behaviour of an active object, PlayerPrefs saved, then every object destroyed
        /// (OnDisable, OnDestroy). Sets QuitRequested.</summary>
        public static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (!mb.mDestroyed && mb.mAwoken && mb.mGameObject.activeInHierarchy) Call(mb, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
            foreach (GameObject go in sObjects.ToArray())
            {
                if (!go.mDestroyed && (object)go.transform.mParent == null) DestroyNow(go);
            }
            sPendingDestroys.Clear();
            sTimedDestroys.Clear();
        }

        /// <summary>Starts the app again, as a native restart of its process does: PlayerPrefs
        /// saved, the pending engine callbacks dropped and every object destroyed (no
        /// OnApplicationQuit), then the first scene loaded by the next frame.</summary>
        public static void Restart()
        {
            PlayerPrefs.Save();
            sPosted.Clear();
            foreach (GameObject go in sObjects.ToArray())
            {
                if (!go.mDestroyed && (object)go.transform.mParent == null) DestroyNow(go);
            }
            sPendingDestroys.Clear();
            sTimedDestroys.Clear();
            if (FirstScene != null) SceneManager.LoadScene(FirstScene);
            else SceneManager.LoadScene(0);
        }

        /// <summary>The app goes to the background (true) or comes back (false), as the player
        /// reports it: OnApplicationPause(paused) to every behaviour of an active object, and
        /// PlayerPrefs saved when it pauses.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (mb.mDestroyed || !mb.mAwoken || !mb.mGameObject.activeInHierarchy) continue;
                MethodInfo m = FindMethod(mb.GetType(), "OnApplicationPause", 1);
                if (m != null && m.GetParameters()[0].ParameterType == typeof(bool)) Invoke(m, mb, new object[] { paused });
            }
            if (paused) PlayerPrefs.Save();
        }

        /// <summary>The pointer pressed at the screen point (pixels, origin bottom left), as the
        /// device reports it: Input's left mouse button is down from the next frame, held for
        /// that many frames, then released; mousePosition is the point.</summary>
        public static void Press(Vector2 screenPoint, int frames)
        {
            Input.Press(screenPoint, frames);
        }

        /// <summary>The pointer at the screen point with no press: a touch that the host hands
        /// NGUI itself (a UI tap or drag) is where the device reports the finger to Input
        /// (mousePosition), which the game's own raycasts from it read.</summary>
        public static void PointAt(Vector2 screenPoint)
        {
            Input.MoveTo(screenPoint);
        }

        // ------------------------------------------------------------------ registry

        internal static void Register(GameObject go)
        {
            if (go.mIsAsset) return;
            sObjects.Add(go);
        }

        internal static List<GameObject> LiveObjects() { return sObjects; }

        internal static Component CreateComponent(GameObject owner, Type type)
        {
            GameObject saved = Component.sPendingOwner;
            Component.sPendingOwner = owner;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.mGameObject = owner;
                return c;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                Component.sPendingOwner = saved;
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool fillPlaceholder)
        {
            if ((object)go == null || go.mDestroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type r = req.m_Type0;
                if (r != null && (object)go.GetComponentNoPlaceholder(r) == null) AddComponent(go, ConcreteComponentType(r) ?? r, fillPlaceholder);
            }
            Component c = CreateComponent(go, type);
            go.mComponents.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null) sBehaviours.Add(mb);
            if (fillPlaceholder) FillPlaceholder(c);
            if ((object)mb != null) RefreshBehaviour(mb);
            return c;
        }

        // ------------------------------------------------------------------ life cycle

        /// <summary>Brings the behaviours under root in line with their active/enabled state:
        /// Awake when first active, OnEnable/OnDisable on change; coroutines stop when an object
        /// goes inactive.</summary>
        internal static void RefreshLifeCycle(GameObject root, bool deactivating)
        {
            List<GameObject> subtree = new List<GameObject>();
            Collect(root.transform, subtree);
            foreach (GameObject go in subtree)
            {
                if (go.mDestroyed) continue;
                bool active = go.activeInHierarchy;
                foreach (Component c in go.mComponents.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb == null || mb.mDestroyed) continue;
                    if (!active) StopCoroutines(mb, co => true);
                    RefreshBehaviour(mb);
                }
            }
        }

        static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (Transform c in t.mChildren.ToArray()) Collect(c, into);
        }

        static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.mDestroyed || mb.mDestroying || (object)mb.mGameObject == null || mb.mGameObject.mDestroying) return;
            bool active = mb.mGameObject.activeInHierarchy;
            if (active && !mb.mAwoken)
            {
                mb.mAwoken = true;
                Call(mb, "Awake");
                if (mb.mDestroyed) return;
                active = mb.mGameObject.activeInHierarchy;
            }
            bool shouldBeEnabled = active && mb.mEnabled;
            if (shouldBeEnabled && !mb.mOnEnableCalled)
            {
                mb.mOnEnableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!shouldBeEnabled && mb.mOnEnableCalled)
            {
                mb.mOnEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        static void RunStarts()
        {
            for (int i = 0; i < sBehaviours.Count; i++)
            {
                MonoBehaviour mb = sBehaviours[i];
                if (mb.mStarted || mb.mDestroyed || !mb.mAwoken || !mb.isActiveAndEnabled) continue;
                mb.mStarted = true;
                object result = Call(mb, "Start");
                IEnumerator routine = result as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine, null);
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (!mb.mStarted || mb.mDestroyed || !mb.mEnabled || !mb.mGameObject.activeInHierarchy) continue;
                Call(mb, message);
            }
        }

        /// <summary>The most-derived method of that name with that many (0 or 1) parameters,
        /// any access, as Unity finds its messages; null when the type has none.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            Dictionary<Type, Dictionary<string, MethodInfo>> byType = sMethods[parameterCount];
            Dictionary<string, MethodInfo> byName;
            if (!byType.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                byType[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            byName[name] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            return Invoke(m, mb, null);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void ReportException(Exception e)
        {
            ExceptionCount++;
            LastException = e;
            Debug.LogException(e);
        }

        /// <summary>Calls methodName on every MonoBehaviour of the object (one parameter taking
        /// value, or none); true if any had it.</summary>
        internal static bool SendMessage(GameObject go, string methodName, object value)
        {
            if (go.mDestroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.mComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.mDestroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), methodName, 1);
                if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                {
                    received = true;
                    Invoke(m, mb, new object[] { value });
                    continue;
                }
                m = FindMethod(mb.GetType(), methodName, 0);
                if (m != null)
                {
                    received = true;
                    Invoke(m, mb, null);
                }
            }
            return received;
        }

        // ------------------------------------------------------------------ coroutines

        enum Phase { Update, EndOfFrame }

        internal static IEnumerator CallForCoroutine(MonoBehaviour mb, string methodName, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName, args.Length);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
            try
            {
                return (IEnumerator)m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.mDestroyed || !owner.mGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.mOwner = owner;
            c.mMethodName = methodName;
            c.mStack.Push(routine);
            sCoroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in sCoroutines)
            {
                if (!c.mDone && ReferenceEquals(c.mOwner, owner) && match(c)) c.mDone = true;
            }
        }

        static void Advance(Coroutine c)
        {
            c.mLastRunFrame = Time.frameCount;
            c.mWaitFor = null;
            while (!c.mDone)
            {
                IEnumerator top = c.mStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    c.mDone = true;
                    return;
                }
                if (c.mDone) return;
                if (!more)
                {
                    c.mStack.Pop();
                    if (c.mStack.Count == 0) c.mDone = true;
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    c.mStack.Push(nested);
                    continue;
                }
                Coroutine other = y as Coroutine;
                if (other != null && other.mDone) continue;
                WaitForSeconds wait = y as WaitForSeconds;
                if (wait != null) c.mResumeTime = Time.time + wait.mSeconds;
                c.mWaitFor = y;
                return;
            }
        }

        static bool IsReady(Coroutine c, Phase phase)
        {
            object w = c.mWaitFor;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (phase != Phase.Update || c.mLastRunFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= c.mResumeTime;
            Coroutine other = w as Coroutine;
            if (other != null) return other.mDone;
            AsyncOperation op = w as AsyncOperation;
            if (op != null) return op.isDone;
            return true;
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (c.mDone) continue;
                if (c.mOwner.mDestroyed)
                {
                    c.mDone = true;
                    continue;
                }
                if (IsReady(c, phase)) Advance(c);
            }
            sCoroutines.RemoveAll(c => c.mDone);
        }

        // ------------------------------------------------------------------ Invoke

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
        {
            InvokeEntry e = new InvokeEntry();
            e.Owner = owner;
            e.Method = methodName;
            e.Due = Time.time + Math.Max(0f, time);
            sInvokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in sInvokes)
            {
                if (ReferenceEquals(e.Owner, owner) && (methodName == null || e.Method == methodName)) e.Cancelled = true;
            }
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in sInvokes.ToArray())
            {
                if (e.Cancelled || e.Due > Time.time) continue;
                if (e.Owner.mDestroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                e.Cancelled = true;
                MethodInfo m = FindMethod(e.Owner.GetType(), e.Method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                else Invoke(m, e.Owner, null);
            }
            sInvokes.RemoveAll(e => e.Cancelled);
        }

        // ------------------------------------------------------------------ destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.mDestroyed) return;
            if (delay > 0f)
            {
                sTimedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
                return;
            }
            if (obj.mDestroyPending) return;
            obj.mDestroyPending = true;
            sPendingDestroys.Add(obj);
        }

        static void RunTimedDestroys()
        {
            for (int i = sTimedDestroys.Count - 1; i >= 0; i--)
            {
                if (sTimedDestroys[i].Value > Time.time) continue;
                Object o = sTimedDestroys[i].Key;
                sTimedDestroys.RemoveAt(i);
                ScheduleDestroy(o, 0f);
            }
        }

        static void ProcessDestroys()
        {
            while (sPendingDestroys.Count > 0)
            {
                Object[] batch = sPendingDestroys.ToArray();
                sPendingDestroys.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed || obj.mDestroying) return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                obj.mDestroyPending = false;
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                DestroyComponent(c);
                return;
            }
            obj.mDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            c.mDestroying = true;
            if ((object)mb != null)
            {
                if (mb.mOnEnableCalled)
                {
                    mb.mOnEnableCalled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.mAwoken) Call(mb, "OnDestroy");
                Forget(mb);
            }
            c.mDestroyed = true;
            sFillPending.Remove(c);
            if ((object)c.mGameObject != null) c.mGameObject.mComponents.Remove(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> subtree = new List<GameObject>();
            Collect(go.transform, subtree);
            foreach (GameObject g in subtree)
            {
                g.mDestroying = true;
                foreach (Component c in g.mComponents) c.mDestroying = true;
            }
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.mComponents.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.mOnEnableCalled && !mb.mDestroyed)
                    {
                        mb.mOnEnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                }
            }
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.mComponents.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.mAwoken && !mb.mDestroyed) Call(mb, "OnDestroy");
                }
            }
            Transform parent = go.transform.mParent;
            if ((object)parent != null) parent.mChildren.Remove(go.transform);
            go.transform.mParent = null;
            foreach (GameObject g in subtree)
            {
                g.mDestroyed = true;
                foreach (Component c in g.mComponents)
                {
                    c.mDestroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null) Forget(mb);
                    sFillPending.Remove(c);
                }
                sObjects.Remove(g);
            }
        }

        static void Forget(MonoBehaviour mb)
        {
            mb.mDestroyed = true;
            StopCoroutines(mb, c => true);
            CancelInvoke(mb, null);
            sBehaviours.Remove(mb);
        }

        // ------------------------------------------------------------------ Instantiate

        internal static Object Instantiate(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.mDestroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if ((object)srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
            if ((object)srcGo == null) return original.CloneAsset();

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> clones = new List<GameObject>();
            GameObject root = CloneObjects(srcGo, map, clones);
            root.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component src = pair.Key as Component;
                if ((object)src == null || src is Transform) continue;
                CopyFields(src, (Component)pair.Value, map);
                if (sFillPending.Contains(src)) sFillPending.Add((Component)pair.Value);
            }

            Transform rt = root.transform;
            if (hasPose)
            {
                Link(rt, parent);
                rt.position = position;
                rt.rotation = rotation;
            }
            else if ((object)parent != null)
            {
                Link(rt, parent);
            }
            else
            {
                Vector3 wp = srcGo.transform.position;
                Quaternion wr = srcGo.transform.rotation;
                Link(rt, parent);
                rt.position = wp;
                rt.rotation = wr;
            }

            foreach (GameObject g in clones)
            {
                foreach (Component c in g.mComponents)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null) sBehaviours.Add(mb);
                }
            }
            RefreshLifeCycle(root, false);
            return original is Component ? map[original] : root;
        }

        static void Link(Transform child, Transform parent)
        {
            if ((object)parent == null) return;
            child.mParent = parent;
            parent.mChildren.Add(child);
            parent.gameObject.mStandsForGroup = false;
        }

        static GameObject CloneObjects(GameObject src, Dictionary<Object, Object> map, List<GameObject> clones)
        {
            GameObject go = new GameObject(src.StoredName);
            clones.Add(go);
            go.mActiveSelf = src.mActiveSelf;
            go.mPlaceholder = src.mPlaceholder;
            go.mFieldGroup = src.mFieldGroup;
            go.mNamedAfterHolder = src.mNamedAfterHolder;
            go.mStandsForGroup = src.mStandsForGroup;
            go.tag = src.tag;
            go.layer = src.layer;
            go.transform.CopyLocalFrom(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.mComponents)
            {
                if (c is Transform || c.mDestroyed) continue;
                Component copy = CreateComponent(go, c.GetType());
                go.mComponents.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.mChildren)
            {
                if (child.gameObject.mDestroyed) continue;
                GameObject cc = CloneObjects(child.gameObject, map, clones);
                cc.transform.mParent = go.transform;
                go.transform.mChildren.Add(cc.transform);
            }
            return go;
        }

        static readonly Assembly sEngineAssembly = typeof(Object).Assembly;

        /// <summary>Copies a component's state as Unity's serialization does: every field of the
        /// engine's own components, and the serialized fields (public or [SerializeField]) of
        /// script components; references inside the copied tree point to the copies.</summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                if (t == typeof(Behaviour))
                {
                    ((Behaviour)dst).mEnabled = ((Behaviour)src).mEnabled;
                    continue;
                }
                bool engine = t.Assembly == sEngineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    object value = f.GetValue(src);
                    if (engine)
                    {
                        Object o = value as Object;
                        Object mapped;
                        if ((object)o != null && map.TryGetValue(o, out mapped)) value = mapped;
                        f.SetValue(dst, value);
                    }
                    else if (IsSerializedField(f))
                    {
                        f.SetValue(dst, CloneSerialized(value, f.FieldType, map, 0));
                    }
                }
            }
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.Assembly == sEngineAssembly && t.IsValueType) return true;
            return (t.IsDefined(typeof(SerializableAttribute), false) || t.IsEnum) && !t.IsGenericTypeDefinition;
        }

        static object CloneSerialized(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || (vt.IsValueType && vt.Assembly == sEngineAssembly)) return value;
            if (depth > 10) return null;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneSerialized(array.GetValue(i), vt.GetElementType(), map, depth + 1), i);
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                Type et = vt.GetGenericArguments()[0];
                foreach (object item in (IList)value) list.Add(CloneSerialized(item, et, map, depth + 1));
                return list;
            }
            object clone = NewSerializable(vt);
            foreach (FieldInfo f in AllFields(vt))
            {
                if (IsSerializedField(f)) f.SetValue(clone, CloneSerialized(f.GetValue(value), f.FieldType, map, depth + 1));
            }
            return clone;
        }

        static object NewSerializable(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
            }
        }

        // ------------------------------------------------------------------ placeholders

        /// <summary>An asset placeholder (loaded prefab): not in the scene; its components get no
        /// life cycle until it is instantiated. The host gives it its content (PrefabContent with
        /// its Transform).</summary>
        internal static GameObject CreatePlaceholderAsset(string name)
        {
            GameObject go = new GameObject(name, true);
            go.mPlaceholder = true;
            if (PrefabContent != null) PrefabContent(go.transform);
            return go;
        }

        /// <summary>Finds or makes a placeholder child of that name (one path level).</summary>
        internal static Transform CreatePlaceholderChild(Transform parent, string name)
        {
            foreach (Transform c in parent.mChildren)
            {
                if (c.gameObject.StoredName == name) return c;
            }
            GameObject go = new GameObject(name, parent.gameObject.mIsAsset);
            go.mPlaceholder = true;
            go.layer = parent.gameObject.layer;
            Link(go.transform, parent);
            return go.transform;
        }

        /// <summary>The blank component a placeholder adds when asked for one it lacks (of the
        /// kind ConcreteComponentType gives).</summary>
        internal static Component AddPlaceholderComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform) || type == typeof(GameObject)) return go.transform;
            Type concrete = PrefabViewType(go.name, type) ?? ConcreteComponentType(type);
            if (concrete == null) return null;
            return AddComponent(go, concrete, true);
        }

        static readonly Dictionary<Type, Type> sConcreteTypes = new Dictionary<Type, Type>();
        static Dictionary<string, Type> sTypesByName;

        /// <summary>The types of the loaded assemblies.</summary>
        static IEnumerable<Type> LoadedTypes()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null) yield return t;
                }
            }
        }

        /// <summary>The loaded types by name (the first one of each name).</summary>
        static Dictionary<string, Type> TypesByName()
        {
            if (sTypesByName != null) return sTypesByName;
            sTypesByName = new Dictionary<string, Type>();
            foreach (Type t in LoadedTypes())
            {
                if (!sTypesByName.ContainsKey(t.Name)) sTypesByName[t.Name] = t;
            }
            return sTypesByName;
        }

        /// <summary>A prefab named N carries its own view, the script class N_View: asked for a
        /// base class of it (UI_WorldMap_View on the prefab UI_MainLevel), a placeholder named N
        /// (or a copy of it, "N(Clone)") adds N_View. Null when no such subclass exists.</summary>
        static Type PrefabViewType(string name, Type type)
        {
            if (string.IsNullOrEmpty(name) || !typeof(MonoBehaviour).IsAssignableFrom(type)) return null;
            while (name.EndsWith("(Clone)")) name = name.Substring(0, name.Length - "(Clone)".Length).TrimEnd();
            Type view;
            if (!TypesByName().TryGetValue(name + "_View", out view)) return null;
            return view != type && type.IsAssignableFrom(view) && !view.IsAbstract && !view.ContainsGenericParameters ? view : null;
        }

        /// <summary>The kind of component a placeholder adds for a type: the type itself, or for
        /// an abstract one the kind its prefab's object surely was: the usual engine kind
        /// (Collider: BoxCollider, Renderer: MeshRenderer), else the first concrete subclass by
        /// name (UITweener: TweenAlpha). None for interfaces and the bare base classes.</summary>
        static Type ConcreteComponentType(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsInterface) return null;
            if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            if (!type.IsAbstract) return type;
            if (type == typeof(Collider)) return typeof(BoxCollider);
            if (type == typeof(Renderer)) return typeof(MeshRenderer);
            Type found;
            if (sConcreteTypes.TryGetValue(type, out found)) return found;
            foreach (Type t in LoadedTypes())
            {
                if (t.IsAbstract || t.ContainsGenericParameters || !type.IsAssignableFrom(t)) continue;
                if (found == null || string.CompareOrdinal(t.Name, found.Name) < 0) found = t;
            }
            sConcreteTypes[type] = found;
            return found;
        }

        internal static void FillPendingPlaceholder(Component c)
        {
            if (sFillPending.Count > 0 && sFillPending.Remove(c)) FillPlaceholder(c);
        }

        /// <summary>Fills the null serialized fields of a placeholder's component with blank
        /// placeholder children (named after the field), as Unity fills them from the prefab.
        /// Nested fills go MaxFillDepth levels deep and never into a type already being filled;
        /// deeper ones wait until the component is next asked for (GetComponent).</summary>
        static void FillPlaceholder(Component c)
        {
            ApplyKind(c);
            Type type = c.GetType();
            if (sFillPath.Count >= MaxFillDepth || sFillPath.Contains(type))
            {
                sFillPending.Add(c);
                return;
            }
            sFillPath.Add(type);
            try
            {
                c.FillAsPlaceholder();
                FillFields(c, type, c.transform, 0);
            }
            finally
            {
                sFillPath.RemoveAt(sFillPath.Count - 1);
            }
            if (PrefabContent != null) PrefabContent(c);
        }

        static void FillFields(object target, Type type, Transform owner, int depth)
        {
            foreach (FieldInfo f in AllFields(type))
            {
                if (f.DeclaringType.Assembly == sEngineAssembly || !IsSerializedField(f)) continue;
                // Hidden from the Inspector, the field held nothing the prefab's author gave it
                // (but a text, which deserializes empty): the code sets it.
                if (f.IsDefined(typeof(HideInInspector), true) && f.FieldType != typeof(string)) continue;
                object value = f.GetValue(target);
                object held = value;
                int length = PrefabArrayLength == null ? 0 : PrefabArrayLength(f);
                if (length > 0 && f.FieldType.IsArray && (value == null || ((Array)value).Length == 0)) value = Array.CreateInstance(f.FieldType.GetElementType(), length);
                object filled = PlaceholderValue(value, f.FieldType, f.Name, owner, false, depth);
                if (f.FieldType.IsValueType || !ReferenceEquals(filled, held)) f.SetValue(target, filled);
            }
        }

        /// <summary>The object made for a field: an existing child of that name (made by an
        /// earlier Find), else a new one in its own container "(field)". In a prefab the objects
        /// that fields point at sit in sub-containers, and the code hides, fills or walks those
        /// through field.transform.parent; the container keeps that from reaching the whole
        /// object. Read by name, the container is the object holding the field (the code names a
        /// view and reads the name back from its button's parent), until the code names
        /// it.</summary>
        static Transform FieldChild(Transform owner, string name)
        {
            Transform found = owner.ChildNamed(name);
            if ((object)found != null) return found;
            Transform group = CreatePlaceholderChild(owner, "(" + name + ")");
            group.gameObject.mFieldGroup = true;
            group.gameObject.mNamedAfterHolder = true;
            return CreatePlaceholderChild(group, name);
        }

        /// <summary>The container of element i of an array or List field, "field_i": in a prefab
        /// each slot of such a list sits in a parent of its own, which the code hides, moves or
        /// names (and reads back the number after '_') slot by slot.</summary>
        static Transform ElementSlot(Transform owner, string name, int i)
        {
            Transform slot = CreatePlaceholderChild(owner, name + "_" + i);
            slot.gameObject.mFieldGroup = true;
            return slot;
        }

        static FieldInfo sKindField;
        static object sKindValue;

        /// <summary>The kind field of a script component class: its first public enum field
        /// whose enum has at least PlaceholderArrayLength values (UI_Main_LobbyIcon_View.Type,
        /// LobbyBuilding.TitleType, UI_GifEmoticon.Type), or that is named after its enum, the
        /// element's own title (UI_Heirloom_Tag_View.TagTitle); null when it has none. Other
        /// smaller enums are states or sides, not kinds.</summary>
        static FieldInfo KindField(Type type)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(type) || type.Assembly == sEngineAssembly) return null;
            foreach (FieldInfo f in AllFields(type))
            {
                if (!f.IsPublic || !f.FieldType.IsEnum || !IsSerializedField(f)) continue;
                if (EnumValues(f.FieldType).Length >= PlaceholderArrayLength || f.Name == f.FieldType.Name) return f;
            }
            return null;
        }

        /// <summary>The distinct values of a kind enum, but "None" (no kind: no element stands for it).</summary>
        static Array EnumValues(Type enumType)
        {
            List<object> distinct = new List<object>();
            foreach (object v in Enum.GetValues(enumType))
            {
                if (!distinct.Contains(v) && v.ToString() != "None") distinct.Add(v);
            }
            Array values = Array.CreateInstance(enumType, distinct.Count);
            for (int i = 0; i < distinct.Count; i++) values.SetValue(distinct[i], i);
            return values;
        }

        /// <summary>Sets the kind an array element is to have on the component made for it,
        /// before its Awake (as deserialization does).</summary>
        static void ApplyKind(Component c)
        {
            if (sKindField == null || !sKindField.DeclaringType.IsInstanceOfType(c)) return;
            sKindField.SetValue(c, sKindValue);
            sKindField = null;
            sKindValue = null;
        }

        /// <summary>The placeholder elements of an empty array or List: PlaceholderArrayLength
        /// of them, or, for script components with a kind field, one per kind with the field
        /// set to it, as a prefab lists one object per kind (UI_Main's Icons: one per
        /// IconType).</summary>
        static object[] ElementKinds(Type elementType, out FieldInfo kindField)
        {
            kindField = KindField(elementType);
            if (kindField == null) return new object[PlaceholderArrayLength];
            Array values = EnumValues(kindField.FieldType);
            object[] kinds = new object[values.Length];
            for (int i = 0; i < kinds.Length; i++) kinds[i] = values.GetValue(i);
            return kinds;
        }

        static object KindElement(Type et, string name, int i, Transform owner, FieldInfo kindField, object kind, int depth)
        {
            sKindField = kindField;
            sKindValue = kind;
            try
            {
                object made = ElementValue(null, et, name, i, owner, depth);
                Component c = made as Component;
                if ((object)c != null) ApplyKind(c);
                return made;
            }
            finally
            {
                sKindField = null;
                sKindValue = null;
            }
        }

        /// <summary>True when a placeholder value of this type is an object of the tree (a
        /// GameObject, a component or a [Serializable] class holding them).</summary>
        static bool MakesObjects(Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return true;
            return IsSerializableClass(type);
        }

        /// <summary>A [Serializable] class or struct of the scripts, whose fields are filled in
        /// turn (UIAnimator.ScaleAnimator's Target).</summary>
        static bool IsSerializableClass(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return false;
            if (type.IsArray || type.Assembly == sEngineAssembly) return false;
            return IsSerializableType(type, false);
        }

        /// <summary>The value a placeholder's serialized field gets. Each element of an array
        /// or List sits in its own slot (name0 inside "name_0", see ElementSlot); a
        /// [Serializable] class or struct gets its own object, under which its fields are
        /// filled.</summary>
        static object PlaceholderValue(object value, Type type, string name, Transform owner, bool element, int depth)
        {
            if (type == typeof(string)) return value ?? string.Empty;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                if ((object)o != null && !o.mDestroyed) return value;
                if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Assets.Placeholder(type, name);
                Transform child = element ? CreatePlaceholderChild(owner, name) : FieldChild(owner, name);
                if (!element && (type == typeof(GameObject) || type == typeof(Transform))) child.gameObject.mStandsForGroup = true;
                if (type == typeof(GameObject)) return child.gameObject;
                return child.gameObject.PlaceholderComponent(type);
            }
            if (depth > 2) return value;
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array array = value as Array;
                if (array == null || array.Length == 0)
                {
                    FieldInfo kindField;
                    object[] kinds = ElementKinds(et, out kindField);
                    array = Array.CreateInstance(et, kinds.Length);
                    if (kindField != null)
                    {
                        for (int i = 0; i < kinds.Length; i++) array.SetValue(KindElement(et, name, i, owner, kindField, kinds[i], depth + 1), i);
                        return array;
                    }
                }
                for (int i = 0; i < array.Length; i++)
                {
                    object item = array.GetValue(i);
                    object filled = ElementValue(item, et, name, i, owner, depth + 1);
                    if (et.IsValueType || !ReferenceEquals(item, filled)) array.SetValue(filled, i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                IList list = value as IList ?? (IList)Activator.CreateInstance(type);
                if (list.Count == 0)
                {
                    FieldInfo kindField;
                    object[] kinds = ElementKinds(et, out kindField);
                    if (kindField != null)
                    {
                        for (int i = 0; i < kinds.Length; i++) list.Add(KindElement(et, name, i, owner, kindField, kinds[i], depth + 1));
                        return list;
                    }
                    for (int i = 0; i < kinds.Length; i++) list.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
                }
                for (int i = 0; i < list.Count; i++)
                {
                    object item = list[i];
                    object filled = ElementValue(item, et, name, i, owner, depth + 1);
                    if (et.IsValueType || !ReferenceEquals(item, filled)) list[i] = filled;
                }
                return list;
            }
            if (IsSerializableClass(type))
            {
                object inner = value ?? NewSerializable(type);
                Transform holder = element ? CreatePlaceholderChild(owner, name) : FieldChild(owner, name);
                FillFields(inner, type, holder, depth + 1);
                return inner;
            }
            return value;
        }

        /// <summary>Element i of an array or List field, in its own slot when it is an object of
        /// the tree; a live object already there is kept.</summary>
        static object ElementValue(object item, Type et, string name, int i, Transform owner, int depth)
        {
            Object o = item as Object;
            if ((object)o != null && !o.mDestroyed) return item;
            Transform holder = MakesObjects(et) ? ElementSlot(owner, name, i) : owner;
            return PlaceholderValue(item, et, name + i, holder, true, depth);
        }
    }
}
