// Stand-in for Unity's networking helpers: UnityEngine.WWW (real HTTP through System.Net.Http,
// file:// read from disk; completes on its own, yieldable in a coroutine), UnityEngine.Ping (a
// real ICMP echo) and UnityEngine.JsonUtility (fills public/[SerializeField] fields by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient sClient = new HttpClient();

        readonly string mUrl;
        readonly Task mTask;
        byte[] mBytes = new byte[0];
        string mError;
        Dictionary<string, string> mResponseHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            mUrl = url;
            mTask = Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    mBytes = System.IO.File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                using (HttpResponseMessage response = await sClient.SendAsync(request).ConfigureAwait(false))
                {
                    Dictionary<string, string> rh = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    rh["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    mResponseHeaders = rh;
                    mBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) mError = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                mError = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public string url { get { return mUrl; } }

        public bool isDone { get { return mTask.IsCompleted; } }

        public override bool keepWaiting { get { return !mTask.IsCompleted; } }

        public float progress { get { return mTask.IsCompleted ? 1f : 0f; } }

        /// <summary>Null on success, as in Unity; the failure text otherwise.</summary>
        public string error { get { return mTask.IsCompleted ? mError : null; } }

        public byte[] bytes { get { return mTask.IsCompleted ? mBytes : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Dictionary<string, string> responseHeaders { get { return mResponseHeaders; } }

        /// <summary>A texture placeholder named after the address (nothing is drawn).</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.name = System.IO.Path.GetFileNameWithoutExtension(mUrl);
                return t;
            }
        }

        /// <summary>A bundle placeholder named after the address.</summary>
        public AssetBundle assetBundle { get { return AssetBundle.LoadFromFile(new Uri(mUrl).AbsolutePath); } }

        public void Dispose() { }

        /// <summary>Escapes as a form value (space becomes '+').</summary>
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }

    public sealed class Ping
    {
        volatile bool mIsDone;
        int mTime = -1;
        readonly string mIp;

        /// <summary>Sends one echo request; isDone turns true when it is answered (an unreachable
        /// address never completes, as in Unity).</summary>
        public Ping(string address)
        {
            mIp = address;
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

        public string ip { get { return mIp; } }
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
            if (type.IsPrimitive) return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? (object)e.GetString() : e.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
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
