// Stand-in for the game's web server (see Program.cs): the notice board, the news banners and their
// pictures, and the plain pages the client opens in a browser (store, terms, questionnaire ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Serves, on the host and port of the settings' NoticeURL: the notice board at NoticeURL's
    /// path ("version|title#content#title#content"), the news list at NewsInfo's path (the JSON
    /// ADBridge reads) with a picture per entry, and a plain page for any other path.
    /// </summary>
    public class WebServer
    {
        private const int BANNER_WIDTH = 256;
        private const int BANNER_HEIGHT = 128;

        private readonly string mNoticePath;
        private readonly string mNewsPath;
        private readonly PlayerState mState;
        private readonly HttpListener mListener = new HttpListener();
        private static uint[] sCrcTable;

        /// <summary>Notice board: its version (the client shows a version once) and title/content pairs.</summary>
        public int NoticeVersion = 1;
        public readonly List<string[]> Notices = new List<string[]>
        {
            new string[] { "Local server", "This game runs against a stand-in server on this machine. Your progress lives only while it runs." },
        };

        /// <summary>News banners.</summary>
        public readonly List<ADBridge.ADInfo> News = new List<ADBridge.ADInfo>();

        public WebServer(string noticeUrl, string newsUrl, PlayerState state)
        {
            Uri notice = new Uri(noticeUrl);
            Uri news = new Uri(newsUrl);
            Prefix = notice.GetLeftPart(UriPartial.Authority) + "/";
            mNoticePath = notice.AbsolutePath;
            mNewsPath = news.AbsolutePath;
            mState = state;
            News.Add(new ADBridge.ADInfo
            {
                idx = 1, name = "welcome", resName = "news_welcome", version = 1, content = "Welcome",
                time = DateTime.UtcNow.AddDays(30).ToString("yyyy-MM-dd"), imgUrl = Prefix + "news/news_welcome.png",
            });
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
                    Console.WriteLine("GameServer: web {0} failed: {1}", context.Request.Url, e.Message);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body;
            string type;
            if (path == mNoticePath)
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
                ADBridge.ADList list = new ADBridge.ADList { infoList = News };
                body = Encoding.UTF8.GetBytes(JsonMapper.ToJson(list));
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
                lock (mState)
                {
                    who = mState.Player != null && !string.IsNullOrEmpty(mState.Player.Name) ? mState.Player.Name : "guest";
                }
                body = Encoding.UTF8.GetBytes("<html><body><h1>" + WebUtility.HtmlEncode(path) + "</h1><p>Page of the local stand-in server, for " + WebUtility.HtmlEncode(who) + ".</p></body></html>");
                type = "text/html; charset=utf-8";
            }
            Console.WriteLine("GameServer: web {0}", path);
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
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
