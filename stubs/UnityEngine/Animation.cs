// Stand-in for Unity's animation: Animation/AnimationState/AnimationClip/AnimationEvent (legacy),
// Animator/AnimatorStateInfo/AnimatorClipInfo/RuntimeAnimatorController/StateMachineBehaviour and
// AnimationCurve/Keyframe. Nothing moves: clips are blank (length 0) and a played state is
// "playing" until its time runs past its length (or back past 0), on the engine clock. On a
// placeholder object (see EngineHost) any state asked for exists, as the prefab's clips would;
// on objects the code makes, there are none. Animator controllers have no states here, so
// nothing calls StateMachineBehaviour's messages.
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

        internal AnimationClip() { }

        /// <summary>Blank clips have no frames.</summary>
        public float length { get { return 0f; } }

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

    /// <summary>Holds the parameters the code sets and the state it plays last; there are no
    /// transitions, so no next state.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> mIntegers = new Dictionary<string, int>();
        string mState = string.Empty;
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

        public void Play(string stateName)
        {
            mState = stateName;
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

        public void SetInteger(string name, int value) { mIntegers[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.mName = mState;
            info.mSpeed = 1f;
            return info;
        }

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
