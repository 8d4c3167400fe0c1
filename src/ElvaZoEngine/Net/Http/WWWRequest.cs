using UnityEngine;

namespace ElvaZoEngine.Net.Http
{
    /// <summary>
    /// One HTTP request and, once done, its answer. Text is the body of a successful answer and
    /// empty after a failure.
    /// </summary>
    public class WWWRequest
    {
        internal string mUrl;
        internal HttpHelper.HttpRequest.RequestMethod mMethod;
        internal HttpHelper.HttpRequest.OnRequestDone mSuccess;
        internal HttpHelper.HttpRequest.OnRequestDone mFailure;
        internal long mSize;
        internal byte[] mBytes;
        internal string mError;
        internal string mText = string.Empty;

        public string Url { get { return mUrl; } }

        public string Text { get { return mText; } }

        public byte[] Bytes { get { return mBytes; } }

        /// <summary>
        /// Why the request failed; null after a success.
        /// </summary>
        public string Error { get { return mError; } }
    }

    /// <summary>
    /// Download of an image into a texture, named FileName; with the cache on, the image is kept
    /// on disk per FileName and version and read from there next time.
    /// </summary>
    public class TextureRequest : WWWRequest
    {
        internal string mFileName;
        internal long mVersion;
        internal bool mCache;
        internal bool mFromCache;
        internal Texture2D mWebTexture;

        public string FileName { get { return mFileName; } }

        public Texture2D WebTexture { get { return mWebTexture; } }
    }
}
