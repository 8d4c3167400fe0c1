// Stand-in for Unity's networking helpers: UnityEngine.WWW (URL escaping), UnityEngine.Ping (a
// real ICMP echo) and UnityEngine.JsonUtility (fills public/[SerializeField] fields by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Unity's old web request; the game only uses its URL escaping (its HTTP goes
    /// through ElvaZoEngine's HttpHelper).</summary>
    public class WWW
    {
        /// <summary>Escapes as a form value (space becomes '+').</summary>
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }

    public sealed class Ping
    {
        volatile bool mIsDone;
        int mTime = -1;

        /// <summary>Sends one echo request; isDone turns true when it is answered (an unreachable
        /// address never completes, as in Unity).</summary>
        public Ping(string address)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping())
                    {
                        System.Net.NetworkInformation.PingReply reply = await p.SendPingAsync(address, 5000).ConfigureAwait(false);
                        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                        {
                            mTime = (int)reply.RoundtripTime;
                            mIsDone = true;
                        }
                    }
                }
                catch (Exception)
                {
                    // No answer: stays not done.
                }
            });
        }

        public bool isDone { get { return mIsDone; } }

        /// <summary>Round trip in milliseconds, -1 until answered.</summary>
        public int time { get { return mIsDone ? mTime : -1; } }
    }

    public static class JsonUtility
    {
        /// <summary>Fills a new T from JSON: public or [SerializeField] fields by exact name;
        /// missing keys keep the field's initial value.</summary>
        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return (T)Read(doc.RootElement, typeof(T));
            }
        }

        static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array a = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray()) a.SetValue(Read(item, et), i++);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, type.GetGenericArguments()[0]));
                return list;
            }
            object target = Activator.CreateInstance(type, true);
            if (e.ValueKind != JsonValueKind.Object) return target;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    JsonElement value;
                    if (e.TryGetProperty(f.Name, out value)) f.SetValue(target, Read(value, f.FieldType));
                }
            }
            return target;
        }
    }
}
