// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy) and for the Java side of the Unity player that the native SDKs use
// (com.unity3d.player.UnityPlayer.UnitySendMessage). No Java runs here: a Java class that a
// stand-in provides (a C# class under the Java class's full name, e.g. the platform SDK in
// stubs/Plugins) gets the calls on an object made by its constructor, by method name, as JNI
// finds them; every other class does nothing and answers the type's default, except that a call
// answering a Java object gives an inert AndroidJavaObject (one that answers defaults in turn), so
// chained calls stay harmless. The calls are recorded (EngineHost.NativeCalls), as the native side
// would have received them. The Java side calls a proxy back through Invoke.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal static readonly List<string> sCalls = new List<string>();

        internal readonly string mClassName;

        /// <summary>The stand-in's Java object behind this one; null when no stand-in provides the class.</summary>
        readonly object mJava;

        public AndroidJavaObject(string className, params object[] args)
        {
            mClassName = className;
            if (GetType() == typeof(AndroidJavaClass)) return;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(className);
                if (type != null && !type.IsAbstract)
                {
                    mJava = Activator.CreateInstance(type, args);
                    break;
                }
            }
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
            Dispatch(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (mJava != null) return (ReturnType)Dispatch(methodName, args);
            return Answer<ReturnType>(methodName);
        }

        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Answer<ReturnType>(methodName);
        }

        /// <summary>Runs the stand-in's public method of that name and number of arguments; a
        /// method it lacks fails as JNI's NoSuchMethodError does.</summary>
        object Dispatch(string methodName, object[] args)
        {
            if (mJava == null) return null;
            int count = args == null ? 0 : args.Length;
            foreach (MethodInfo m in mJava.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name == methodName && m.GetParameters().Length == count) return m.Invoke(mJava, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            throw new MissingMethodException("java.lang.NoSuchMethodError: " + mClassName + "." + methodName);
        }

        /// <summary>Keeps "class.Method(arg, ...)" for EngineHost.NativeCalls; Java objects and
        /// proxies show as their class or interface name.</summary>
        void Record(string methodName, object[] args)
        {
            string[] texts = new string[args == null ? 0 : args.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                object a = args[i];
                if (a == null) texts[i] = "null";
                else if (a is AndroidJavaObject) texts[i] = ((AndroidJavaObject)a).mClassName;
                else if (a is AndroidJavaProxy) texts[i] = ((AndroidJavaProxy)a).mJavaInterface;
                else texts[i] = Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture);
            }
            sCalls.Add(mClassName + "." + methodName + "(" + string.Join(", ", texts) + ")");
        }

        public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(fieldName); }

        static T Answer<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(member);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        internal readonly string mJavaInterface;

        public AndroidJavaProxy(string javaInterface) { mJavaInterface = javaInterface; }

        /// <summary>A call of the Java interface's method: runs the proxy's method of that name and
        /// number of arguments, as Unity does.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name == methodName && m.GetParameters().Length == args.Length)
                {
                    m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
                    return null;
                }
            }
            throw new MissingMethodException("No such proxy method: " + GetType().Name + "." + methodName);
        }
    }
}

namespace com.unity3d.player
{
    /// <summary>The Unity player's Java class, as the native SDKs call it.</summary>
    public static class UnityPlayer
    {
        /// <summary>Delivers a message to a script of the named object on the main thread (next
        /// frame), as SendMessage with one string; an object not found is logged.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            UnityEngine.EngineHost.Post(() =>
            {
                UnityEngine.GameObject go = UnityEngine.GameObject.Find(gameObjectName);
                if (go == null) UnityEngine.Debug.Log("SendMessage: object " + gameObjectName + " not found!");
                else go.SendMessage(methodName, message, UnityEngine.SendMessageOptions.RequireReceiver);
            });
        }
    }
}
