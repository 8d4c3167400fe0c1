// Stand-in for iTween (Bob Berkebile's free animation library for Unity): each call adds an
// iTween component to the object that moves, scales, rotates, punches, shakes or fades it (or
// produces a value) over its time through the frame loop (Update), after its delay, eased as
// asked, once, looped or ping-ponged. Arguments come in a Hashtable (keys in any case);
// "onstart", "onupdate" and "oncomplete" name methods sent by SendMessage to the object (or to
// the "...target" object) with the "...params" value.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeOutQuart,
        easeInQuint,
        easeOutQuint,
        easeOutSine,
        easeOutInSine,
        easeInExpo,
        easeOutExpo,
        easeInCirc,
        easeOutCirc,
        linear,
        easeOutBounce,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeOutElastic,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    const float DefaultTime = 1f;
    const EaseType DefaultEase = EaseType.easeOutExpo;

    Hashtable mArgs;
    string mType;
    string mMethod;
    float mTime;
    float mDelay;
    EaseType mEase;
    LoopType mLoop;
    bool mIsLocal;
    bool mIgnoreTimeScale;
    bool mStarted;
    bool mRunning;
    bool mStopped;
    bool mReverse;
    float mRunningTime;
    float mPercentage;

    // Start and end values of the tween (positions, scales, angles, amounts).
    Vector3 mFrom;
    Vector3 mTo;
    Vector3[] mPath;
    Material[] mMaterials;
    Color[] mColorsFrom;
    Color[] mColorsTo;
    object mValueFrom;
    object mValueTo;

    // ------------------------------------------------------------------ public API

    /// <summary>Builds an argument table from name/value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2) table.Add(args[i], args[i + 1]);
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    /// <summary>Moves the object to "position" (or along "path") over the time.</summary>
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }

    /// <summary>Puts the object at "position" and moves it back to where it was.</summary>
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", "from"); }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    /// <summary>Scales the object to "scale" over the time.</summary>
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }

    public static void ScaleFrom(GameObject target, Vector3 scale, float time)
    {
        ScaleFrom(target, Hash("scale", scale, "time", time));
    }

    /// <summary>Gives the object the "scale" and scales it back to its own.</summary>
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "scale", "from"); }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        RotateTo(target, Hash("rotation", rotation, "time", time));
    }

    /// <summary>Turns the object to the Euler angles "rotation" the short way round.</summary>
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }

    /// <summary>Knocks the object by "amount" and lets it wobble back.</summary>
    public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, "punch", "position"); }

    /// <summary>Knocks the object's angles by "amount" and lets them wobble back.</summary>
    public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, args, "punch", "rotation"); }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        PunchScale(target, Hash("amount", amount, "time", time));
    }

    /// <summary>Knocks the object's scale by "amount" and lets it wobble back.</summary>
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "punch", "scale"); }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        ShakePosition(target, Hash("amount", amount, "time", time));
    }

    /// <summary>Shakes the object by up to "amount", less and less, then puts it back.</summary>
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }

    /// <summary>
    /// Gives the materials of the object's renderers (and its children's) the colour "color" or
    /// the channels "r", "g", "b", "a", and fades them back to their own colours.
    /// </summary>
    public static void ColorFrom(GameObject target, Hashtable args) { Launch(target, args, "color", "from"); }

    /// <summary>
    /// Runs a value from "from" to "to" over the time, sending each step's value to "onupdate".
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

    /// <summary>Stops and removes every tween on the object.</summary>
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        iTween[] tweens = target.GetComponents<iTween>();
        for (int i = 0; i < tweens.Length; ++i) tweens[i].Dispose();
    }

    /// <summary>Holds every tween on the object where it is.</summary>
    public static void Pause(GameObject target)
    {
        if (target == null) return;
        iTween[] tweens = target.GetComponents<iTween>();
        for (int i = 0; i < tweens.Length; ++i) tweens[i].enabled = false;
    }

    /// <summary>Lets the paused tweens on the object go on.</summary>
    public static void Resume(GameObject target)
    {
        if (target == null) return;
        iTween[] tweens = target.GetComponents<iTween>();
        for (int i = 0; i < tweens.Length; ++i)
            if (!tweens[i].mStopped) tweens[i].enabled = true;
    }

    // ------------------------------------------------------------------ set-up

    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        if (target == null) return;
        Hashtable clean = CleanArgs(args);
        iTween tween = target.AddComponent<iTween>();
        tween.Init(clean, type, method);
    }

    /// <summary>Copies the arguments with lower-case keys and whole or double numbers as floats.</summary>
    static Hashtable CleanArgs(Hashtable args)
    {
        Hashtable clean = new Hashtable();
        if (args == null) return clean;
        foreach (DictionaryEntry item in args)
        {
            object value = item.Value;
            if (value is int) value = (float)(int)value;
            else if (value is double) value = (float)(double)value;
            clean[item.Key.ToString().ToLowerInvariant()] = value;
        }
        return clean;
    }

    void Init(Hashtable args, string type, string method)
    {
        mArgs = args;
        mType = type;
        mMethod = method;
        mDelay = args.Contains("delay") ? (float)args["delay"] : 0f;
        mIsLocal = args.Contains("islocal") && (bool)args["islocal"];
        mIgnoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];

        mEase = DefaultEase;
        if (args.Contains("easetype"))
        {
            object e = args["easetype"];
            if (e is EaseType) mEase = (EaseType)e;
            else if (e is string) mEase = (EaseType)Enum.Parse(typeof(EaseType), (string)e, true);
        }

        mLoop = LoopType.none;
        if (args.Contains("looptype"))
        {
            object l = args["looptype"];
            if (l is LoopType) mLoop = (LoopType)l;
            else if (l is string) mLoop = (LoopType)Enum.Parse(typeof(LoopType), (string)l, true);
        }

        mTime = args.Contains("time") ? (float)args["time"] : DefaultTime;
    }

    // ------------------------------------------------------------------ running

    void Update()
    {
        if (mStopped) return;
        float delta = mIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

        if (!mStarted)
        {
            mDelay -= delta;
            if (mDelay > 0f) return;
            TweenStart();
            if (mStopped) return;
        }
        else
        {
            mRunningTime += delta;
        }

        mPercentage = mTime > 0f ? mRunningTime / mTime : 1f;
        if (mReverse) mPercentage = 1f - mPercentage;

        bool done = mReverse ? mPercentage <= 0f : mPercentage >= 1f;
        if (done) TweenComplete();
        else
        {
            Apply();
            CallBack("onupdate");
        }
    }

    void TweenStart()
    {
        mStarted = true;
        mRunning = true;
        mRunningTime = 0f;
        CallBack("onstart");
        if (mStopped) return;
        ConflictCheck();
        GenerateTargets();
    }

    /// <summary>A new tween of a kind replaces the running one of that kind on the object.</summary>
    void ConflictCheck()
    {
        if (mType == "value") return;
        iTween[] tweens = GetComponents<iTween>();
        for (int i = 0; i < tweens.Length; ++i)
        {
            iTween other = tweens[i];
            if (other != this && other.mRunning && !other.mStopped && other.mType == mType) other.Dispose();
        }
    }

    void TweenComplete()
    {
        mPercentage = mReverse ? 0f : 1f;
        Apply();
        if (mType == "value") CallBack("onupdate");

        if (mLoop == LoopType.none) Dispose();
        else if (mLoop == LoopType.loop)
        {
            mRunningTime = 0f;
            mPercentage = 0f;
            Apply();
        }
        else
        {
            mRunningTime = 0f;
            mReverse = !mReverse;
        }
        CallBack("oncomplete");
    }

    void Dispose()
    {
        mStopped = true;
        mRunning = false;
        enabled = false;
        Destroy(this);
    }

    /// <summary>Sends the named callback to its target with its params (a value's step for ValueTo).</summary>
    void CallBack(string callbackType)
    {
        if (!mArgs.Contains(callbackType)) return;
        string name = mArgs[callbackType] as string;
        if (string.IsNullOrEmpty(name)) return;

        GameObject target = mArgs[callbackType + "target"] as GameObject;
        if (target == null) target = gameObject;

        object param = mArgs[callbackType + "params"];
        if (mType == "value" && callbackType == "onupdate") param = CurrentValue();
        target.SendMessage(name, param, SendMessageOptions.DontRequireReceiver);
    }

    // ------------------------------------------------------------------ targets

    void GenerateTargets()
    {
        Transform trans = transform;
        switch (mType)
        {
            case "move":
                GenerateMoveTargets(trans);
                break;
            case "scale":
                mFrom = trans.localScale;
                mTo = mArgs.Contains("scale") ? VectorArg("scale", true) : mFrom;
                if (mMethod == "from")
                {
                    Vector3 t = mFrom;
                    mFrom = mTo;
                    mTo = t;
                    trans.localScale = mFrom;
                }
                if (mArgs.Contains("speed")) mTime = (mTo - mFrom).magnitude / (float)mArgs["speed"];
                break;
            case "rotate":
                mFrom = mIsLocal ? trans.localEulerAngles : trans.eulerAngles;
                mTo = mArgs.Contains("rotation") ? VectorArg("rotation", false) : mFrom;
                mTo = new Vector3(Clerp(mFrom.x, mTo.x, 1f), Clerp(mFrom.y, mTo.y, 1f), Clerp(mFrom.z, mTo.z, 1f));
                if (mArgs.Contains("speed")) mTime = (mTo - mFrom).magnitude / (float)mArgs["speed"];
                break;
            case "punch":
            case "shake":
                mTo = mArgs.Contains("amount") ? (Vector3)mArgs["amount"] : Vector3.zero;
                if (mMethod == "position") mFrom = mIsLocal || mType == "punch" ? trans.localPosition : trans.position;
                else if (mMethod == "rotation") mFrom = trans.localEulerAngles;
                else mFrom = trans.localScale;
                break;
            case "color":
                GenerateColorTargets();
                break;
            // A missing "from" or "to" gives null here, and the tween still runs and sends the
            // "to" value. Real iTween logs an error and starts no ValueTo unless "from", "to" and
            // "onupdate" are given.
            case "value":
                mValueFrom = mArgs["from"];
                mValueTo = mArgs["to"];
                break;
        }
        if (mTime < 0f) mTime = 0f;
    }

    void GenerateMoveTargets(Transform trans)
    {
        Vector3 current = mIsLocal ? trans.localPosition : trans.position;

        if (mArgs.Contains("path"))
        {
            Vector3[] supplied = PathArg(mArgs["path"]);
            bool moveToPath = !mArgs.Contains("movetopath") || (bool)mArgs["movetopath"];
            Vector3[] points;
            if (moveToPath)
            {
                points = new Vector3[supplied.Length + 1];
                points[0] = current;
                Array.Copy(supplied, 0, points, 1, supplied.Length);
            }
            else points = supplied;
            if (points.Length < 2)
            {
                points = new Vector3[] { current, points.Length > 0 ? points[0] : current };
            }

            mPath = PathControlPointGenerator(points);
            SetPosition(trans, Interp(mPath, 0f));
            if (mArgs.Contains("speed")) mTime = PathLength(points) / (float)mArgs["speed"];
            return;
        }

        mFrom = current;
        mTo = mArgs.Contains("position") ? VectorArg("position", false) : current;
        if (mMethod == "from")
        {
            Vector3 t = mFrom;
            mFrom = mTo;
            mTo = t;
            SetPosition(trans, mFrom);
        }
        if (mArgs.Contains("speed")) mTime = (mTo - mFrom).magnitude / (float)mArgs["speed"];
    }

    void GenerateColorTargets()
    {
        // Children are always included here; real iTween leaves them out when "includechildren" is
        // false.
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        mMaterials = new Material[renderers.Length];
        mColorsFrom = new Color[renderers.Length];
        mColorsTo = new Color[renderers.Length];
        for (int i = 0; i < renderers.Length; ++i)
        {
            Material mat = renderers[i].material;
            mMaterials[i] = mat;
            if (mat == null) continue;
            Color own = mat.color;
            Color from = mArgs.Contains("color") ? (Color)mArgs["color"] : own;
            if (mArgs.Contains("r")) from.r = (float)mArgs["r"];
            if (mArgs.Contains("g")) from.g = (float)mArgs["g"];
            if (mArgs.Contains("b")) from.b = (float)mArgs["b"];
            if (mArgs.Contains("a")) from.a = (float)mArgs["a"];
            mColorsFrom[i] = from;
            mColorsTo[i] = own;
            mat.color = from;
        }
    }

    /// <summary>A Vector3 argument, or a Transform's position (or scale).</summary>
    Vector3 VectorArg(string key, bool scale)
    {
        object v = mArgs[key];
        if (v is Vector3) return (Vector3)v;
        Transform t = v as Transform;
        if (t != null)
        {
            if (scale) return t.localScale;
            if (key == "rotation") return mIsLocal ? t.localEulerAngles : t.eulerAngles;
            return mIsLocal ? t.localPosition : t.position;
        }
        return Vector3.zero;
    }

    Vector3[] PathArg(object v)
    {
        Vector3[] points = v as Vector3[];
        if (points != null) return (Vector3[])points.Clone();
        Transform[] transforms = v as Transform[];
        if (transforms != null)
        {
            points = new Vector3[transforms.Length];
            for (int i = 0; i < transforms.Length; ++i)
                points[i] = mIsLocal ? transforms[i].localPosition : transforms[i].position;
            return points;
        }
        return new Vector3[0];
    }

    // ------------------------------------------------------------------ applying

    void Apply()
    {
        Transform trans = transform;
        float p = mPercentage;
        switch (mType)
        {
            case "move":
                if (mPath != null)
                {
                    float e = Ease(mEase, p);
                    Vector3 pos = Interp(mPath, Mathf.Clamp01(e));
                    SetPosition(trans, pos);
                    ApplyLook(trans, e);
                }
                else
                {
                    SetPosition(trans, Vector3.LerpUnclamped(mFrom, mTo, Ease(mEase, p)));
                    ApplyLook(trans, p);
                }
                break;
            case "scale":
                trans.localScale = Vector3.LerpUnclamped(mFrom, mTo, Ease(mEase, p));
                break;
            case "rotate":
            {
                float e = Ease(mEase, p);
                Vector3 angles = new Vector3(LerpFree(mFrom.x, mTo.x, e), LerpFree(mFrom.y, mTo.y, e), LerpFree(mFrom.z, mTo.z, e));
                if (mIsLocal) trans.localEulerAngles = angles;
                else trans.eulerAngles = angles;
                break;
            }
            case "punch":
            {
                Vector3 offset = new Vector3(Punch(mTo.x, p), Punch(mTo.y, p), Punch(mTo.z, p));
                if (mMethod == "position") trans.localPosition = mFrom + offset;
                else if (mMethod == "rotation") trans.localEulerAngles = mFrom + offset;
                else trans.localScale = mFrom + offset;
                break;
            }
            case "shake":
            {
                Vector3 pos = mFrom;
                if (p < 1f && p > 0f)
                {
                    Vector3 impact = mTo * (1f - p);
                    pos += new Vector3(UnityEngine.Random.Range(-impact.x, impact.x), UnityEngine.Random.Range(-impact.y, impact.y), UnityEngine.Random.Range(-impact.z, impact.z));
                }
                if (mIsLocal) trans.localPosition = pos;
                else trans.position = pos;
                break;
            }
            case "color":
            {
                float e = Ease(mEase, p);
                for (int i = 0; i < mMaterials.Length; ++i)
                {
                    if (mMaterials[i] != null) mMaterials[i].color = LerpFree(mColorsFrom[i], mColorsTo[i], e);
                }
                break;
            }
        }
    }

    void SetPosition(Transform trans, Vector3 pos)
    {
        if (mIsLocal) trans.localPosition = pos;
        else trans.position = pos;
    }

    /// <summary>Turns the object to "looktarget", or along the path with "orienttopath".</summary>
    void ApplyLook(Transform trans, float p)
    {
        if (mArgs.Contains("orienttopath") && (bool)mArgs["orienttopath"])
        {
            Vector3 ahead = mPath != null ? Interp(mPath, Mathf.Clamp01(p + 0.05f)) : mTo;
            if (mIsLocal && trans.parent != null) ahead = trans.parent.TransformPoint(ahead);
            if ((ahead - trans.position).sqrMagnitude > 0f) trans.LookAt(ahead);
        }
        else if (mArgs.Contains("looktarget"))
        {
            object target = mArgs["looktarget"];
            if (target is Vector3) trans.LookAt((Vector3)target);
            else if (target is Transform) trans.LookAt((Transform)target);
        }
    }

    /// <summary>The value a ValueTo stands at.</summary>
    object CurrentValue()
    {
        float e = Ease(mEase, mPercentage);
        if (mValueFrom is float && mValueTo is float) return LerpFree((float)mValueFrom, (float)mValueTo, e);
        if (mValueFrom is Vector3 && mValueTo is Vector3) return Vector3.LerpUnclamped((Vector3)mValueFrom, (Vector3)mValueTo, e);
        if (mValueFrom is Vector2 && mValueTo is Vector2)
        {
            Vector2 a = (Vector2)mValueFrom;
            Vector2 b = (Vector2)mValueTo;
            return new Vector2(LerpFree(a.x, b.x, e), LerpFree(a.y, b.y, e));
        }
        if (mValueFrom is Color && mValueTo is Color) return LerpFree((Color)mValueFrom, (Color)mValueTo, e);
        // A Rect or any other type gets the "to" value at every step, unlike real iTween, which
        // also tweens Rect.
        return mValueTo;
    }

    // ------------------------------------------------------------------ math

    /// <summary>Interpolation that goes past the ends for t outside 0..1 (overshooting eases).</summary>
    static float LerpFree(float a, float b, float t) { return a + (b - a) * t; }

    static Color LerpFree(Color a, Color b, float t)
    {
        return new Color(LerpFree(a.r, b.r, t), LerpFree(a.g, b.g, t), LerpFree(a.b, b.b, t), LerpFree(a.a, b.a, t));
    }

    /// <summary>Catmull-Rom control points: the path with a mirrored point added at each end.</summary>
    static Vector3[] PathControlPointGenerator(Vector3[] path)
    {
        Vector3[] pts = new Vector3[path.Length + 2];
        Array.Copy(path, 0, pts, 1, path.Length);
        pts[0] = pts[1] + (pts[1] - pts[2]);
        pts[pts.Length - 1] = pts[pts.Length - 2] + (pts[pts.Length - 2] - pts[pts.Length - 3]);
        return pts;
    }

    /// <summary>The point at t (0 to 1) along the Catmull-Rom spline through the points.</summary>
    static Vector3 Interp(Vector3[] pts, float t)
    {
        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;
        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    /// <summary>Length of the spline through the points, measured in small steps.</summary>
    static float PathLength(Vector3[] path)
    {
        Vector3[] pts = PathControlPointGenerator(path);
        float length = 0f;
        Vector3 prev = Interp(pts, 0f);
        int steps = path.Length * 20;
        for (int i = 1; i <= steps; ++i)
        {
            Vector3 next = Interp(pts, (float)i / steps);
            length += (next - prev).magnitude;
            prev = next;
        }
        return length;
    }

    /// <summary>The end angle equal to "end" that is nearest to "start" (degrees).</summary>
    static float Clerp(float start, float end, float value)
    {
        const float min = 0f;
        const float max = 360f;
        float half = Mathf.Abs((max - min) * 0.5f);
        float diff;
        if ((end - start) < -half) diff = ((max - start) + end) * value;
        else if ((end - start) > half) diff = -((max - end) + start) * value;
        else diff = (end - start) * value;
        return start + diff;
    }

    /// <summary>The elastic knock of a punch at progress p (0 at both ends).</summary>
    static float Punch(float amplitude, float p)
    {
        if (p <= 0f || p >= 1f) return 0f;
        const float period = 0.3f;
        return amplitude * Mathf.Pow(2f, -10f * p) * Mathf.Sin(p * (2f * Mathf.PI) / period);
    }

    /// <summary>Progress at p (0 to 1) shaped by the ease (it may overshoot for back and elastic).</summary>
    static float Ease(EaseType ease, float p)
    {
        switch (ease)
        {
            case EaseType.linear: return p;
            case EaseType.easeOutQuad: return -p * (p - 2f);
            case EaseType.easeInOutQuad:
                p *= 2f;
                if (p < 1f) return 0.5f * p * p;
                p--;
                return -0.5f * (p * (p - 2f) - 1f);
            case EaseType.easeInCubic: return p * p * p;
            case EaseType.easeOutCubic: p--; return p * p * p + 1f;
            case EaseType.easeOutQuart: p--; return -(p * p * p * p - 1f);
            case EaseType.easeInQuint: return p * p * p * p * p;
            case EaseType.easeOutQuint: p--; return p * p * p * p * p + 1f;
            case EaseType.easeOutSine: return Mathf.Sin(p * (Mathf.PI * 0.5f));
            case EaseType.easeOutInSine:
                // Out-sine over the first half, in-sine over the second.
                if (p < 0.5f) return 0.5f * Mathf.Sin(p * Mathf.PI);
                return 0.5f + 0.5f * (1f - Mathf.Cos((p - 0.5f) * Mathf.PI));
            case EaseType.easeInExpo: return Mathf.Pow(2f, 10f * (p - 1f));
            case EaseType.easeOutExpo: return -Mathf.Pow(2f, -10f * p) + 1f;
            case EaseType.easeInCirc: return -(Mathf.Sqrt(1f - p * p) - 1f);
            case EaseType.easeOutCirc: p--; return Mathf.Sqrt(1f - p * p);
            case EaseType.easeOutBounce:
                if (p < (1f / 2.75f)) return 7.5625f * p * p;
                if (p < (2f / 2.75f)) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                if (p < (2.5f / 2.75f)) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                p -= 2.625f / 2.75f;
                return 7.5625f * p * p + 0.984375f;
            case EaseType.easeInBack:
            {
                const float s = 1.70158f;
                return p * p * ((s + 1f) * p - s);
            }
            case EaseType.easeOutBack:
            {
                const float s = 1.70158f;
                p -= 1f;
                return p * p * ((s + 1f) * p + s) + 1f;
            }
            case EaseType.easeInOutBack:
            {
                const float s = 1.70158f * 1.525f;
                p *= 2f;
                if (p < 1f) return 0.5f * (p * p * ((s + 1f) * p - s));
                p -= 2f;
                return 0.5f * (p * p * ((s + 1f) * p + s) + 2f);
            }
            case EaseType.easeOutElastic:
            {
                if (p <= 0f) return 0f;
                if (p >= 1f) return 1f;
                const float period = 0.3f;
                const float s = period / 4f;
                return Mathf.Pow(2f, -10f * p) * Mathf.Sin((p - s) * (2f * Mathf.PI) / period) + 1f;
            }
        }
        return p;
    }
}
