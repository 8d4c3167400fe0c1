// Stand-in for NGUI's EventDelegate (Tasharen Entertainment's NGUI asset): a callback kept either
// as a delegate or as a target component and a method name found by reflection (private methods
// too, as NGUI finds them), with the method's parameters filled from its Parameter list.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    /// <summary>
    /// One argument of the method: an object, or a value set directly.
    /// </summary>
    public class Parameter
    {
        public UnityEngine.Object obj;
        public Type expectedType = typeof(void);
        object mValue;

        /// <summary>The value passed: the one set, else obj.</summary>
        public object value
        {
            get
            {
                if (mValue != null) return mValue;
                if (obj == null) return null;
                // A component parameter given the object it sits on is passed that component,
                // and the reverse, as NGUI converts them.
                if (typeof(Component).IsAssignableFrom(expectedType) && obj is GameObject)
                    return ((GameObject)obj).GetComponent(expectedType);
                if (expectedType == typeof(GameObject) && obj is Component)
                    return ((Component)obj).gameObject;
                return obj;
            }
            set { mValue = value; }
        }
    }

    public delegate void Callback();

    MonoBehaviour mTarget;
    string mMethodName;
    Parameter[] mParameters;
    Callback mCachedCallback;
    MethodInfo mMethod;
    bool mCached = false;

    /// <summary>Whether the delegate is removed from its list after it runs once.</summary>
    public bool oneShot = false;

    public EventDelegate() { }

    public EventDelegate(Callback call) { Set(call); }

    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set
        {
            mTarget = value;
            mCachedCallback = null;
            mCached = false;
            mParameters = null;
        }
    }

    public string methodName
    {
        get { return mMethodName; }
        set
        {
            mMethodName = value;
            mCachedCallback = null;
            mCached = false;
            mParameters = null;
        }
    }

    /// <summary>The method's arguments, one per parameter of the method.</summary>
    public Parameter[] parameters
    {
        get
        {
            if (!mCached) Cache();
            return mParameters;
        }
    }

    /// <summary>Whether there is something to call.</summary>
    public bool isValid
    {
        get
        {
            if (!mCached) Cache();
            return mCachedCallback != null || mMethod != null;
        }
    }

    void Set(Callback call)
    {
        mCachedCallback = call;
        mMethod = null;
        mParameters = null;
        if (call != null)
        {
            mTarget = call.Target as MonoBehaviour;
            mMethodName = call.Method.Name;
        }
        else
        {
            mTarget = null;
            mMethodName = null;
        }
        mCached = true;
    }

    void Set(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        mCachedCallback = null;
        mParameters = null;
        mCached = false;
        Cache();
    }

    /// <summary>Finds the method on the target's class or its bases.</summary>
    void Cache()
    {
        mCached = true;
        if (mCachedCallback != null) return;
        mMethod = null;
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            mParameters = null;
            return;
        }

        for (Type type = mTarget.GetType(); type != null && mMethod == null; type = type.BaseType)
        {
            MethodInfo[] methods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            for (int i = 0; i < methods.Length; ++i)
            {
                if (methods[i].Name == mMethodName)
                {
                    mMethod = methods[i];
                    break;
                }
            }
        }

        if (mMethod == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            mParameters = null;
            return;
        }

        ParameterInfo[] info = mMethod.GetParameters();
        if (info.Length == 0)
        {
            mParameters = null;
            return;
        }

        // Arguments already set by the caller are kept when the method is found again.
        Parameter[] old = mParameters;
        mParameters = new Parameter[info.Length];
        for (int i = 0; i < info.Length; ++i)
        {
            mParameters[i] = (old != null && i < old.Length) ? old[i] : new Parameter();
            mParameters[i].expectedType = info[i].ParameterType;
        }
    }

    /// <summary>Calls the callback or the target's method. Returns whether anything was called.</summary>
    public bool Execute()
    {
        if (!mCached) Cache();

        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }

        if (mMethod == null || mTarget == null) return false;

        object[] args = null;
        if (mParameters != null)
        {
            args = new object[mParameters.Length];
            for (int i = 0; i < mParameters.Length; ++i) args[i] = mParameters[i].value;
        }

        try
        {
            mMethod.Invoke(mTarget, args);
        }
        catch (TargetInvocationException ex)
        {
            throw ex.InnerException ?? ex;
        }
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;

        if (obj is Callback)
        {
            Callback callback = (Callback)obj;
            if (callback.Equals(mCachedCallback)) return true;
            MonoBehaviour mb = callback.Target as MonoBehaviour;
            return mTarget == mb && string.Equals(mMethodName, callback.Method.Name);
        }

        if (obj is EventDelegate)
        {
            EventDelegate del = (EventDelegate)obj;
            if (ReferenceEquals(del, this)) return true;
            if (mCachedCallback != null && mCachedCallback.Equals(del.mCachedCallback)) return true;
            return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return mMethodName != null ? mMethodName.GetHashCode() : 0;
    }

    /// <summary>
    /// Runs every delegate of the list in order; the one-shot ones are removed after they run.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del == null)
            {
                ++i;
                continue;
            }

            del.Execute();

            // The callback may have changed the list.
            if (i >= list.Count) break;
            if (list[i] != del) continue;

            if (del.oneShot) list.RemoveAt(i);
            else ++i;
        }
    }

    /// <summary>Adds the callback unless the list holds it already; returns its delegate.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(callback)) return del;
        }
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    /// <summary>Adds the delegate unless the list holds an equal one already.</summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null) return;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(ev)) return;
        }
        list.Add(ev);
    }
}
