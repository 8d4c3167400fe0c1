// Stand-in for the game's web server (see Program.cs): the notice board, the news banners and their
// pictures, the patch source (version manifest and resource files), and the plain pages the client
// opens in a browser (store, terms, questionnaire ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ElvaZoEngine.Base;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Serves, on the host and port of the settings' NoticeURL: the notice board at NoticeURL's
    /// path ("version|title#content#title#content"), the news list at NewsInfo's path (the JSON
    /// ADBridge reads) with a picture per entry, the patch manifest at PatchURL's path (the JSON
    /// of ElvaZoEngine.Base.PatchManifest, from the fields below) with the resource files beside
    /// it (404 for a file it does not hold), and a plain page for any other path. The last one
    /// made is Instance (the GM commands change its news).
    /// </summary>
    public class WebServer
    {
        private const int BANNER_WIDTH = 256;
        private const int BANNER_HEIGHT = 128;

        private readonly string mNoticePath;
        private readonly string mNewsPath;
        private readonly string mPatchPath;
        private readonly string mPatchFolder;
        private readonly PlayerStore mStore;
        private readonly HttpListener mListener = new HttpListener();
        private static uint[] sCrcTable;

        /// <summary>Notice board: its version (the client shows a version once) and title/content pairs.</summary>
        public int NoticeVersion = 1;
        public readonly List<string[]> Notices = new List<string[]>
        {
            new string[] { "Local server", "This game runs against a stand-in server on this machine. Your progress lives only while it runs." },
        };

        public static WebServer Instance { get; private set; }

        /// <summary>News banners; lock it to change them while the client may ask.</summary>
        public readonly List<ADBridge.ADInfo> News = new List<ADBridge.ADInfo>();

        /// <summary>
        /// Patch manifest: the current and the oldest allowed app version (by default the
        /// client's own), the folder whose files are the resources (none by default, so a launch
        /// goes straight on; see ServeResources), and whether they need a restart.
        /// </summary>
        public string AppVersion = UnityEngine.Application.version;
        public string MinAppVersion = UnityEngine.Application.version;
        public string ResourceFolder;
        public bool ResRestart;

        public WebServer(string noticeUrl, string newsUrl, string patchUrl, PlayerStore store)
        {
            Uri notice = new Uri(noticeUrl);
            Uri news = new Uri(newsUrl);
            Uri patch = new Uri(patchUrl);
            Prefix = notice.GetLeftPart(UriPartial.Authority) + "/";
            mNoticePath = notice.AbsolutePath;
            mNewsPath = news.AbsolutePath;
            mPatchPath = patch.AbsolutePath;
            mPatchFolder = mPatchPath.Substring(0, mPatchPath.LastIndexOf('/') + 1);
            mStore = store;
            News.Add(new ADBridge.ADInfo
            {
                idx = 1, name = "welcome", resName = "news_welcome", version = 1, content = "Welcome",
                time = DateTime.UtcNow.AddDays(30).ToString("yyyy-MM-dd"), imgUrl = Prefix + "news/news_welcome.png",
            });
            Instance = this;
        }

        /// <summary>
        /// Serves "version" as the newest app version, or "version,oldest" with the oldest one
        /// allowed too; false (nothing changed) when they are not versions.
        /// </summary>
        public bool ServeAppVersion(string versions)
        {
            string[] parts = versions.Split(',');
            string newest = parts[0].Trim();
            string oldest = parts.Length > 1 ? parts[1].Trim() : MinAppVersion;
            if (parts.Length > 2 || !Version.TryParse(newest, out _) || !Version.TryParse(oldest, out _))
            {
                return false;
            }
            AppVersion = newest;
            MinAppVersion = oldest;
            return true;
        }

        /// <summary>
        /// Serves the folder's files (with their paths under it) as the resources, read when the
        /// client asks: their version is the time the newest of them was written, so a client
        /// that downloaded them downloads again only once a file changes. False when there is no
        /// such folder.
        /// </summary>
        public bool ServeResources(string folder, bool restart)
        {
            if (!Directory.Exists(folder))
            {
                return false;
            }
            ResourceFolder = Path.GetFullPath(folder);
            ResRestart = restart;
            return true;
        }

        /// <summary>A new news entry with a banner picture, at the top of the list.</summary>
        public ADBridge.ADInfo AddNews(string content)
        {
            lock (News)
            {
                int idx = 1;
                foreach (ADBridge.ADInfo info in News)
                {
                    idx = Math.Max(idx, info.idx + 1);
                }
                ADBridge.ADInfo news = new ADBridge.ADInfo
                {
                    idx = idx, name = "news" + idx, resName = "news_" + idx, version = 1, content = content,
                    time = DateTime.UtcNow.AddDays(30).ToString("yyyy-MM-dd"), imgUrl = Prefix + "news/news_" + idx + ".png",
                };
                News.Insert(0, news);
                return news;
            }
        }

        public string Prefix { get; private set; }

        public void Start()
        {
            mListener.Prefixes.Add(Prefix);
            mListener.Start();
            new Thread(Loop) { IsBackground = true, Name = "web" }.Start();
        }

        public void Stop()
        {
            mListener.Stop();
        }

        private void Loop()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = mListener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    // The answer may have sent its headers (a download the game dropped): the
                    // connection is cut, as a status set then would throw on this thread.
                    Console.WriteLine("GameServer: web {0} failed: {1}", context.Request.Url, e.Message);
                    context.Response.Abort();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body;
            string type;
            int status = 200;
            if (path == mPatchPath)
            {
                body = Encoding.UTF8.GetBytes(Manifest());
                type = "application/json";
            }
            else if (path.StartsWith(mPatchFolder))
            {
                string name = Uri.UnescapeDataString(path.Substring(mPatchFolder.Length));
                string file = ResourceFile(name);
                body = file != null && File.Exists(file) ? File.ReadAllBytes(file) : null;
                type = "application/octet-stream";
                if (body == null)
                {
                    status = 404;
                    body = Encoding.UTF8.GetBytes("no resource " + name);
                    type = "text/plain; charset=utf-8";
                }
            }
            else if (path == mNoticePath)
            {
                StringBuilder text = new StringBuilder();
                text.Append(NoticeVersion).Append('|');
                for (int i = 0; i < Notices.Count; i++)
                {
                    text.Append(i > 0 ? "#" : string.Empty).Append(Notices[i][0]).Append('#').Append(Notices[i][1]);
                }
                body = Encoding.UTF8.GetBytes(text.ToString());
                type = "text/plain; charset=utf-8";
            }
            else if (path == mNewsPath)
            {
                lock (News)
                {
                    body = Encoding.UTF8.GetBytes(JsonMapper.ToJson(new ADBridge.ADList { infoList = News }));
                }
                type = "application/json";
            }
            else if (path.StartsWith("/news/") && path.EndsWith(".png"))
            {
                body = Banner(path.Substring(6, path.Length - 10));
                type = "image/png";
            }
            else
            {
                string who;
                lock (mStore)
                {
                    who = "its " + mStore.Players.Count + " players";
                }
                body = Encoding.UTF8.GetBytes("<html><body><h1>" + WebUtility.HtmlEncode(path) + "</h1><p>Page of the local stand-in server, for " + WebUtility.HtmlEncode(who) + ".</p></body></html>");
                type = "text/html; charset=utf-8";
            }
            Console.WriteLine("GameServer: web {0}{1}", path, status == 200 ? string.Empty : " " + status);
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The patch manifest of the fields above: each file of the resource folder with its size
        /// and MD5, the resource version the time the newest was written (0 without files).
        /// </summary>
        private string Manifest()
        {
            PatchManifest manifest = new PatchManifest { version = AppVersion, minVersion = MinAppVersion, restart = ResRestart };
            List<PatchManifest.PatchFile> files = new List<PatchManifest.PatchFile>();
            string folder = ResourceFolder;
            string[] paths = folder != null && Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : new string[0];
            Array.Sort(paths, StringComparer.Ordinal);
            foreach (string path in paths)
            {
                byte[] bytes = File.ReadAllBytes(path);
                files.Add(new PatchManifest.PatchFile { name = Path.GetRelativePath(folder, path).Replace(Path.DirectorySeparatorChar, '/'), size = bytes.Length, md5 = Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant() });
                manifest.resVersion = Math.Max(manifest.resVersion, new DateTimeOffset(File.GetLastWriteTimeUtc(path)).ToUnixTimeMilliseconds());
            }
            manifest.files = files.ToArray();
            return JsonMapper.ToJson(manifest);
        }

        /// <summary>The path of a resource file's name inside the resource folder, else null.</summary>
        private string ResourceFile(string name)
        {
            string folder = ResourceFolder;
            if (folder == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            string path = Path.GetFullPath(Path.Combine(folder, name));
            return path.StartsWith(folder + Path.DirectorySeparatorChar) ? path : null;
        }

        /// <summary>A banner picture: a PNG in one colour taken from the banner's name.</summary>
        private static byte[] Banner(string name)
        {
            int hash = 17;
            foreach (char c in name)
            {
                hash = hash * 31 + c;
            }
            byte r = (byte)(hash >> 16), g = (byte)(hash >> 8), b = (byte)hash;
            byte[] raw = new byte[BANNER_HEIGHT * (1 + BANNER_WIDTH * 3)];
            for (int y = 0, at = 0; y < BANNER_HEIGHT; y++)
            {
                raw[at++] = 0;
                for (int x = 0; x < BANNER_WIDTH; x++)
                {
                    raw[at++] = r;
                    raw[at++] = g;
                    raw[at++] = b;
                }
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] header = new byte[13];
            PutBigEndian(header, 0, BANNER_WIDTH);
            PutBigEndian(header, 4, BANNER_HEIGHT);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            PutBigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            png.Write(head, 0, 8);
            png.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFF, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFF;
            byte[] tail = new byte[4];
            PutBigEndian(tail, 0, (int)crc);
            png.Write(tail, 0, 4);
        }

        private static void PutBigEndian(byte[] buffer, int at, int value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        /// <summary>The CRC-32 of PNG chunks (polynomial 0xEDB88320), continued from crc.</summary>
        private static uint Crc(uint crc, byte[] data, int offset, int count)
        {
            if (sCrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                sCrcTable = table;
            }
            for (int i = offset; i < offset + count; i++)
            {
                crc = sCrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
