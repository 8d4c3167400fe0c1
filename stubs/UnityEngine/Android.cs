// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy), i.e. the native Android SDKs behind it. No Java runs here: calls do
// nothing and answer the type's default, except that a call answering a Java object gives an
// inert AndroidJavaObject (one that answers defaults in turn), so chained calls stay harmless.
// The calls are recorded (EngineHost.NativeCalls), as the native side would have received them.
// Proxies are never called back, as on a device without those SDKs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal static readonly List<string> sCalls = new List<string>();

        internal readonly string mClassName;

        public AndroidJavaObject(string className, params object[] args) { mClassName = className; }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Answer<ReturnType>(methodName);
        }

        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Answer<ReturnType>(methodName);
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
    }
}
