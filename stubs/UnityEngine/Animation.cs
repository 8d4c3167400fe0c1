// Stand-in for Unity's animation: Animation/AnimationState/AnimationClip/AnimationEvent (legacy),
// Animator/AnimatorStateInfo/AnimatorClipInfo/RuntimeAnimatorController/StateMachineBehaviour and
// AnimationCurve/Keyframe. Nothing moves. Legacy Animation: clips are blank (length 0) and a
// played state is "playing" until its time runs past its length (or back past 0), on the engine
// clock; on a placeholder object (see EngineHost) any state asked for exists, as the prefab's
// clips would; on objects the code makes, there are none. Animator: runs as Unity's does, each
// frame after Update (EngineHost.Step): the played state's clip advances by Time.deltaTime (so
// with Time.timeScale) times the animator's speed, each of the clip's events whose time passes
// is sent (SendMessage with its parameter) to the animator's object, and a clip that ends leaves
// its state for the controller's default state, unless the state loops. A placeholder's
// controller is prefab content: the host gives it (EngineHost.PlaceholderAnimatorController);
// a blank one has no states, and a state played on it stays. Controllers have no state machine
// behaviours, so nothing calls StateMachineBehaviour's messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string stringParameter = string.Empty;
        public string functionName = string.Empty;
        public float time;
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();

        internal float mLength;

        internal AnimationClip() { }

        /// <summary>Seconds; blank clips have no frames.</summary>
        public float length { get { return mLength; } }

        public AnimationEvent[] events { get { return mEvents.ToArray(); } }

        public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }
    }

    public sealed class AnimationState
    {
        readonly AnimationClip mClip;
        internal readonly string mName;
        internal bool mPlaying;
        float mTimeAtStart;
        float mStartTime;
        float mSpeed = 1f;

        internal AnimationState(AnimationClip clip, string name)
        {
            mClip = clip;
            mName = name;
        }

        public AnimationClip clip { get { return mClip; } }

        public float length { get { return mClip.length; } }

        public float speed
        {
            get { return mSpeed; }
            set
            {
                Rebase(time);
                mSpeed = value;
            }
        }

        public float time
        {
            get { return mTimeAtStart + (Time.time - mStartTime) * mSpeed; }
            set { Rebase(value); }
        }

        void Rebase(float t)
        {
            mTimeAtStart = t;
            mStartTime = Time.time;
        }

        internal bool IsPlaying
        {
            get
            {
                if (!mPlaying) return false;
                float t = time;
                return mSpeed > 0f ? t < length : mSpeed < 0f && t > 0f;
            }
        }
    }

    public sealed class Animation : Behaviour
    {
        readonly List<AnimationState> mStates = new List<AnimationState>();
        public bool playAutomatically = true;

        AnimationState State(string name)
        {
            foreach (AnimationState s in mStates)
            {
                if (s.mName == name) return s;
            }
            if ((object)gameObject == null || !gameObject.mPlaceholder) return null;
            AnimationClip c = new AnimationClip();
            c.name = name;
            AnimationState state = new AnimationState(c, name);
            mStates.Add(state);
            return state;
        }

        public AnimationState this[string name] { get { return State(name); } }

        public bool IsPlaying(string name)
        {
            AnimationState s = State(name);
            return s != null && s.IsPlaying;
        }

        public bool Play(string animation)
        {
            AnimationState s = State(animation);
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in mStates) other.mPlaying = false;
            s.mPlaying = true;
            s.time = 0f;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in mStates) s.mPlaying = false;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> mClips = new List<AnimationClip>();
        /// <summary>Each state's clip (none: a blank controller).</summary>
        internal readonly Dictionary<string, AnimationClip> mStates = new Dictionary<string, AnimationClip>();
        /// <summary>The states whose clip plays over and over.</summary>
        internal readonly HashSet<string> mLooping = new HashSet<string>();
        /// <summary>The state the animator starts in and goes to when another state's clip ends.</summary>
        internal string mDefaultState;

        public AnimationClip[] animationClips { get { return mClips.ToArray(); } }
    }

    public struct AnimatorStateInfo
    {
        internal string mName;
        internal float mSpeed;

        public bool IsName(string name) { return mName == name; }

        public float speed { get { return mSpeed; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip mClip;

        public AnimationClip clip { get { return mClip; } }
    }

    /// <summary>Plays its controller's states (see the file's head); holds the parameters the code
    /// sets, which drive no transitions here, so there is never a next state.</summary>
    public class Animator : Behaviour
    {
        static readonly List<Animator> sAnimators = new List<Animator>();

        readonly Dictionary<string, int> mIntegers = new Dictionary<string, int>();
        string mState = string.Empty;
        float mSpeed = 1f;
        AnimationClip mClip;
        /// <summary>Seconds played of the state's clip.</summary>
        float mTime;
        /// <summary>Counts the states entered: an event that plays another state ends the old clip's events.</summary>
        int mEntered;
        public RuntimeAnimatorController runtimeAnimatorController;

        public Animator()
        {
            sAnimators.Add(this);
        }

        internal override void FillAsPlaceholder()
        {
            if ((object)runtimeAnimatorController != null) return;
            if (EngineHost.PlaceholderAnimatorController != null) runtimeAnimatorController = EngineHost.PlaceholderAnimatorController(gameObject);
            if ((object)runtimeAnimatorController != null) return;
            runtimeAnimatorController = new RuntimeAnimatorController();
            runtimeAnimatorController.name = name;
        }

        public float speed
        {
            get { return mSpeed; }
            set { mSpeed = value; }
        }

        /// <summary>The controller's default state, entered when none is played yet.</summary>
        void EnterDefault()
        {
            if (mState.Length > 0 || (object)runtimeAnimatorController == null || runtimeAnimatorController.mDefaultState == null) return;
            Enter(runtimeAnimatorController.mDefaultState, runtimeAnimatorController.mStates[runtimeAnimatorController.mDefaultState]);
        }

        void Enter(string state, AnimationClip clip)
        {
            mState = state;
            mClip = clip;
            mTime = 0f;
            mEntered++;
        }

        /// <summary>Enters the state, from its clip's start; the state already playing goes on
        /// (Unity's Play without a time).</summary>
        public void Play(string stateName)
        {
            AnimationClip clip = null;
            if ((object)runtimeAnimatorController != null && runtimeAnimatorController.mStates.Count > 0)
            {
                if (!runtimeAnimatorController.mStates.TryGetValue(stateName, out clip))
                {
                    Debug.LogWarning("Animator.GotoState: State could not be found");
                    return;
                }
                EnterDefault();
                if (stateName != mState) Enter(stateName, clip);
                return;
            }
            if ((object)runtimeAnimatorController != null)
            {
                foreach (AnimationClip c in runtimeAnimatorController.mClips)
                {
                    if (c.name == stateName) clip = c;
                }
            }
            if ((object)clip == null)
            {
                clip = new AnimationClip();
                clip.name = stateName;
            }
            Enter(stateName, clip);
        }

        /// <summary>Runs every animator of an active object for this frame (EngineHost.Step, after Update).</summary>
        internal static void UpdateAll()
        {
            foreach (Animator a in sAnimators.ToArray())
            {
                if (a.mDestroyed)
                {
                    sAnimators.Remove(a);
                    continue;
                }
                if (a.isActiveAndEnabled) a.Advance(Time.deltaTime * a.mSpeed);
            }
        }

        /// <summary>Plays on by dt seconds of the clip: sends the events passed, leaves a state whose clip ended.</summary>
        void Advance(float dt)
        {
            EnterDefault();
            RuntimeAnimatorController controller = runtimeAnimatorController;
            if ((object)controller == null || !controller.mStates.ContainsKey(mState) || dt <= 0f) return;
            int entered = mEntered;
            bool looping = controller.mLooping.Contains(mState);
            float length = mClip.length;
            float from = mTime;
            float to = mTime + dt;
            while (true)
            {
                // Events from where the clip was up to where it is now; its last instant when it ends.
                bool ends = to >= length;
                foreach (AnimationEvent e in mClip.events)
                {
                    if (e.time < from || (ends ? e.time > length : e.time >= to)) continue;
                    gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.RequireReceiver);
                    if (entered != mEntered || !isActiveAndEnabled) return;
                }
                if (!ends)
                {
                    mTime = to;
                    return;
                }
                if (!looping)
                {
                    Enter(controller.mDefaultState, controller.mStates[controller.mDefaultState]);
                    return;
                }
                if (length <= 0f)
                {
                    mTime = 0f;
                    return;
                }
                // A looping clip starts over and sends its events again.
                from = 0f;
                to -= length;
            }
        }

        public void SetInteger(string name, int value) { mIntegers[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnterDefault();
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.mName = mState;
            info.mSpeed = 1f;
            return info;
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            EnterDefault();
            if ((object)mClip == null) return new AnimatorClipInfo[0];
            AnimatorClipInfo info = new AnimatorClipInfo();
            info.mClip = mClip;
            return new AnimatorClipInfo[] { info };
        }
    }

    /// <summary>Builds the controllers the host gives placeholders (EngineHost.AnimatorController).</summary>
    internal static class AnimatorControllers
    {
        internal static RuntimeAnimatorController Create(string name, string defaultState, IDictionary<string, string> states, ICollection<string> looping, float clipLength)
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.name = name;
            Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
            foreach (KeyValuePair<string, string> state in states)
            {
                AnimationClip clip;
                if (!clips.TryGetValue(state.Value, out clip))
                {
                    clip = new AnimationClip();
                    clip.name = state.Value;
                    clip.mLength = clipLength;
                    clips[state.Value] = clip;
                    controller.mClips.Add(clip);
                }
                controller.mStates[state.Key] = clip;
            }
            foreach (string state in looping)
            {
                if (controller.mStates.ContainsKey(state)) controller.mLooping.Add(state);
            }
            if (!controller.mStates.ContainsKey(defaultState)) throw new ArgumentException("no state " + defaultState);
            controller.mDefaultState = defaultState;
            return controller;
        }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct Keyframe
    {
        internal float mTime;
        internal float mValue;
        internal float mInTangent;
        internal float mOutTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            mTime = time;
            mValue = value;
            mInTangent = inTangent;
            mOutTangent = outTangent;
        }
    }

    /// <summary>A curve through keys, evaluated as Unity does: cubic Hermite between keys with
    /// their tangents, clamped outside the keys.</summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] mKeys;

        public AnimationCurve(params Keyframe[] keys) { mKeys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone(); }

        public float Evaluate(float time)
        {
            if (mKeys.Length == 0) return 0f;
            if (time <= mKeys[0].mTime) return mKeys[0].mValue;
            Keyframe last = mKeys[mKeys.Length - 1];
            if (time >= last.mTime) return last.mValue;
            for (int i = 0; i < mKeys.Length - 1; i++)
            {
                Keyframe a = mKeys[i], b = mKeys[i + 1];
                if (time > b.mTime) continue;
                float dt = b.mTime - a.mTime;
                if (dt <= 0f) return b.mValue;
                float t = (time - a.mTime) / dt;
                float t2 = t * t, t3 = t2 * t;
                float h00 = 2f * t3 - 3f * t2 + 1f;
                float h10 = t3 - 2f * t2 + t;
                float h01 = -2f * t3 + 3f * t2;
                float h11 = t3 - t2;
                return h00 * a.mValue + h10 * dt * a.mOutTangent + h01 * b.mValue + h11 * dt * b.mInTangent;
            }
            return last.mValue;
        }
    }
}
