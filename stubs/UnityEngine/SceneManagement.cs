// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and
// UnityEngine.AsyncOperation. Scene files are not written: a load (done at the start of the next
// frame, as in Unity) destroys the objects not kept by DontDestroyOnLoad (single mode), makes the
// scene active, lets the host build its objects (EngineHost.SceneBuilder) and raises sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool mIsDone;
        internal float mProgress;

        public bool isDone { get { return mIsDone; } }

        public float progress { get { return mProgress; } }

        internal void Complete()
        {
            // Progress is 0 until the load runs, then jumps straight to 1, unlike Unity's gradual
            // progress.
            mProgress = 1f;
            mIsDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly string mName;
        readonly int mBuildIndex;

        internal Scene(string name, int buildIndex)
        {
            mName = name;
            mBuildIndex = buildIndex;
        }

        public string name { get { return mName; } }

        public int buildIndex { get { return mBuildIndex; } }

        internal bool IsValid() { return mName != null; }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.mName == rhs.mName && lhs.mBuildIndex == rhs.mBuildIndex; }
        public static bool operator !=(Scene lhs, Scene rhs) { return !(lhs == rhs); }
        public override bool Equals(object other) { return other is Scene s && s == this; }
        public override int GetHashCode() { return (mName ?? string.Empty).GetHashCode() ^ mBuildIndex; }
        public override string ToString() { return mName; }
    }

    public static class SceneManager
    {
        internal static readonly List<string> sBuildScenes = new List<string>();
        static readonly List<PendingLoad> sPending = new List<PendingLoad>();
        static Scene sActive;

        class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return sActive; }

        public static void LoadScene(string sceneName) { Queue(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= sBuildScenes.Count) throw new ArgumentException("Scene with build index " + sceneBuildIndex + " is not in the build.");
            Queue(sBuildScenes[sceneBuildIndex], LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            PendingLoad load = new PendingLoad();
            load.Name = name;
            load.Mode = mode;
            load.Operation = new AsyncOperation();
            sPending.Add(load);
            return load.Operation;
        }

        static int BuildIndexOf(string name)
        {
            // A name not yet listed is appended as a new build index, so loading an unknown scene
            // succeeds here; Unity refuses a scene that is not in the build.
            int index = sBuildScenes.IndexOf(name);
            if (index < 0)
            {
                sBuildScenes.Add(name);
                index = sBuildScenes.Count - 1;
            }
            return index;
        }

        /// <summary>Performs the loads queued before this frame, in order.</summary>
        internal static void ProcessPendingLoads()
        {
            while (sPending.Count > 0)
            {
                PendingLoad load = sPending[0];
                sPending.RemoveAt(0);
                Load(load);
            }
        }

        static void Load(PendingLoad load)
        {
            if (load.Mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineHost.LiveObjects().ToArray())
                {
                    if (!go.mDestroyed && (object)go.transform.parent == null && !go.mDontDestroyOnLoad) EngineHost.DestroyNow(go);
                }
            }
            Scene scene = new Scene(load.Name, BuildIndexOf(load.Name));
            if (load.Mode == LoadSceneMode.Single || !sActive.IsValid()) sActive = scene;
            Time.sLevelLoadTime = Time.sTime;
            Action<Scene, LoadSceneMode> builder = EngineHost.SceneBuilder;
            if (builder != null)
            {
                try
                {
                    builder(scene, load.Mode);
                }
                catch (Exception e)
                {
                    EngineHost.ReportException(e);
                }
            }
            load.Operation.Complete();
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler == null) return;
            foreach (Action<Scene, LoadSceneMode> h in handler.GetInvocationList())
            {
                try
                {
                    h(scene, load.Mode);
                }
                catch (Exception e)
                {
                    EngineHost.ReportException(e);
                }
            }
        }
    }
}
