// Stand-in for Unity's animation: Animation/AnimationState/AnimationClip/AnimationEvent (legacy),
// Animator/AnimatorStateInfo/AnimatorClipInfo/RuntimeAnimatorController/StateMachineBehaviour,
// AnimationCurve/Keyframe and WrapMode. Nothing moves: clips are blank (length 0) and a played
// state is "playing" until its length has passed (a looping one until stopped), on the engine
// clock. On a placeholder object (see EngineHost) any state asked for exists, as the prefab's
// clips would; on objects the code makes, only the clips added to them exist.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class AnimationEvent
    {
        public string stringParameter = string.Empty;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public string functionName = string.Empty;
        public float time;
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
        public float length;
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationClip() { }

        public AnimationEvent[] events
        {
            get { return mEvents.ToArray(); }
            set
            {
                mEvents.Clear();
                if (value != null) mEvents.AddRange(value);
            }
        }

        public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }
    }

    public sealed class AnimationState
    {
        internal float mStartTime;
        internal bool mPlaying;
        public AnimationClip clip;
        public string name;
        public float speed = 1f;
        public float weight = 1f;
        public WrapMode wrapMode = WrapMode.Default;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public float length { get { return clip.length; } }

        public float time
        {
            get { return mPlaying ? (Time.time - mStartTime) * speed : 0f; }
            set { mStartTime = Time.time - (speed != 0f ? value / speed : 0f); }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : (mPlaying ? 1f : 0f); }
            set { time = value * length; }
        }

        public bool enabled
        {
            get { return IsPlaying; }
            set { mPlaying = value; }
        }

        internal bool IsPlaying
        {
            get
            {
                if (!mPlaying) return false;
                WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                return speed != 0f && time < length;
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> mStates = new List<AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode = WrapMode.Default;

        AnimationState State(string name)
        {
            foreach (AnimationState s in mStates)
            {
                if (s.name == name) return s;
            }
            if ((object)gameObject == null || !gameObject.mPlaceholder) return null;
            AnimationClip c = new AnimationClip();
            c.name = name;
            AnimationState state = new AnimationState(c, name);
            mStates.Add(state);
            return state;
        }

        public AnimationState this[string name] { get { return State(name); } }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in mStates)
                {
                    if (s.IsPlaying) return true;
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = State(name);
            return s != null && s.IsPlaying;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = new AnimationState(clip, newName);
            mStates.RemoveAll(x => x.name == newName);
            mStates.Add(s);
        }

        public bool Play() { return (object)clip != null ? Play(clip.name) : false; }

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
            s.mStartTime = Time.time;
            return true;
        }

        public void CrossFade(string animation) { Play(animation); }

        public void Stop()
        {
            foreach (AnimationState s in mStates) s.mPlaying = false;
        }

        public void Stop(string name)
        {
            AnimationState s = State(name);
            if (s != null) s.mPlaying = false;
        }

        public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> mClips = new List<AnimationClip>();

        public AnimationClip[] animationClips { get { return mClips.ToArray(); } }
    }

    public struct AnimatorStateInfo
    {
        internal string mName;
        internal float mNormalizedTime;
        internal float mLength;
        internal float mSpeed;

        public bool IsName(string name) { return mName == name; }

        public float speed { get { return mSpeed; } }

        public float normalizedTime { get { return mNormalizedTime; } }

        public float length { get { return mLength; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip mClip;

        public AnimationClip clip { get { return mClip; } }

        public float weight { get { return 1f; } }
    }

    /// <summary>Holds the parameters the code sets and the state it plays; nothing advances
    /// except the state's time (normalizedTime counts whole blank clips of 1 second).</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> mParameters = new Dictionary<string, object>();
        string mState = string.Empty;
        float mStateStart;
        float mSpeed = 1f;
        AnimationClip mClip;
        public RuntimeAnimatorController runtimeAnimatorController;

        internal override void FillAsPlaceholder()
        {
            if ((object)runtimeAnimatorController != null) return;
            runtimeAnimatorController = new RuntimeAnimatorController();
            runtimeAnimatorController.name = name;
        }

        public float speed
        {
            get { return mSpeed; }
            set { mSpeed = value; }
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            mState = stateName;
            mStateStart = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
            mClip = null;
            if ((object)runtimeAnimatorController != null)
            {
                foreach (AnimationClip c in runtimeAnimatorController.mClips)
                {
                    if (c.name == stateName) mClip = c;
                }
            }
            if ((object)mClip == null)
            {
                mClip = new AnimationClip();
                mClip.name = stateName;
            }
        }

        public void SetTrigger(string name) { mParameters[name] = true; }
        public void ResetTrigger(string name) { mParameters.Remove(name); }
        public void SetBool(string name, bool value) { mParameters[name] = value; }
        public bool GetBool(string name) { object v; return mParameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetInteger(string name, int value) { mParameters[name] = value; }
        public int GetInteger(string name) { object v; return mParameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        public void SetFloat(string name, float value) { mParameters[name] = value; }
        public float GetFloat(string name) { object v; return mParameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.mName = mState;
            info.mLength = 1f;
            info.mSpeed = 1f;
            info.mNormalizedTime = (Time.time - mStateStart) * mSpeed;
            return info;
        }

        /// <summary>The state being blended to: there are no transitions here, so none (a blank info).</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if ((object)mClip == null) return new AnimatorClipInfo[0];
            AnimatorClipInfo info = new AnimatorClipInfo();
            info.mClip = mClip;
            return new AnimatorClipInfo[] { info };
        }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>A curve through keys, evaluated as Unity does: cubic Hermite between keys with
    /// their tangents, clamped outside the keys.</summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] mKeys;

        public AnimationCurve(params Keyframe[] keys) { mKeys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone(); }

        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys
        {
            get { return (Keyframe[])mKeys.Clone(); }
            set { mKeys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); }
        }

        public int length { get { return mKeys.Length; } }

        public float Evaluate(float time)
        {
            if (mKeys.Length == 0) return 0f;
            if (time <= mKeys[0].time) return mKeys[0].value;
            Keyframe last = mKeys[mKeys.Length - 1];
            if (time >= last.time) return last.value;
            for (int i = 0; i < mKeys.Length - 1; i++)
            {
                Keyframe a = mKeys[i], b = mKeys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt;
                float t2 = t * t, t3 = t2 * t;
                float h00 = 2f * t3 - 3f * t2 + 1f;
                float h10 = t3 - 2f * t2 + t;
                float h01 = -2f * t3 + 3f * t2;
                float h11 = t3 - t2;
                return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
            }
            return last.value;
        }
    }
}
