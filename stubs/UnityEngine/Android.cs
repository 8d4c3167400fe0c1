// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy), i.e. the native Android SDKs behind it. No Java runs here: calls do
// nothing and answer the type's default, except that a call answering a Java object gives an
// inert AndroidJavaObject (one that answers defaults in turn), so chained calls stay harmless.
// Proxies are never called back, as on a device without those SDKs.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string mClassName;

        public AndroidJavaObject(string className, params object[] args) { mClassName = className; }

        public void Call(string methodName, params object[] args) { }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }

        public void CallStatic(string methodName, params object[] args) { }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }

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
