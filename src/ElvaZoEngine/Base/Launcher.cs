using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;
using ElvaZoEngine.Net.Http;
using ElvaZoEngine.Utils;

using HttpRequest = ElvaZoEngine.Net.Http.HttpHelper.HttpRequest;

namespace ElvaZoEngine.Base
{
    /// <summary>
    /// Start of the game: loads the localization, then (once Init is called) asks the patch source
    /// for its version manifest (PatchManifest, at ServerSetting.PatchURL), applies the update it
    /// shows, loads the local game data and assets, and reports its progress in LauncherStatus:
    /// 0 not started or asking the patch source, 1 loading the local data, 10 local data,
    /// localization and assets ready, 110 the local data or localization failed to load;
    /// 103 the installed app is older than the manifest's minVersion (forced app update, the
    /// launch stops), 102 older than its version (optional: OnCancelUpdateApplication plays on),
    /// 120 resources newer than the recorded resource version to download (PreloadSize holds
    /// {0, their bytes}; OnConfirmUpdateBundle downloads them into persistentDataPath/AssetBundles,
    /// where AssetsLoader reads them, records the version and loads the local data), 101 the
    /// applied resources need a restart (manifest's restart);
    /// 1101 the manifest is unreachable, 1102 it is not the manifest's JSON (both end the launch:
    /// the subclass's confirm reloads the launcher, which asks again);
    /// 1201 a resource file's request failed, 1202 a file's size and 1203 its MD5 differ from the
    /// manifest, 1204 writing the files or the resource version failed. A failed download writes
    /// no version, counts its failures in HttpRequest.DiscardRequestCount, holds its status one
    /// frame of Update and then plays on with the local resources; the next launch offers the
    /// download again. Without a PatchURL there is nothing to ask and the launch goes straight on.
    /// </summary>
    public abstract class Launcher : MonoBehaviour
    {
        public const int STATUS_NONE = 0;
        public const int STATUS_LOADING = 1;
        public const int STATUS_READY = 10;
        public const int STATUS_LOAD_FAILED = 110;
        public const int STATUS_RESTART = 101;
        public const int STATUS_UPDATE_APP = 102;
        public const int STATUS_FORCE_UPDATE_APP = 103;
        public const int STATUS_UPDATE_RES = 120;
        public const int STATUS_PATCH_UNREACHABLE = 1101;
        public const int STATUS_PATCH_UNREADABLE = 1102;
        public const int STATUS_DOWNLOAD_FAILED = 1201;
        public const int STATUS_SIZE_MISMATCH = 1202;
        public const int STATUS_HASH_MISMATCH = 1203;
        public const int STATUS_WRITE_FAILED = 1204;

        /// <summary>File under persistentDataPath holding the version of the downloaded resources.</summary>
        private const string RES_VERSION_FILE = "ResVersion";

        private static GameObject mGameRoot;
        private static int mLauncherStatus = STATUS_NONE;

        private bool mGameLocalizaInited;
        private bool mGameDataInited;
        private bool mLocalLoading;

        private PatchManifest mManifest;
        private int mPendingDownloads;
        private int mDownloadStatus;
        private readonly Dictionary<string, byte[]> mDownloaded = new Dictionary<string, byte[]>();
        // Frames of Update since a download failure was reported; -1 when none is.
        private int mFailedFrames = -1;

        #region API unity_methods
        /// <summary>
        /// The root of the launcher's object becomes the game root unless one is still alive;
        /// then the localization loads, as every prompt reads localized text.
        /// </summary>
        protected virtual void Awake()
        {
            if (mGameRoot == null)
            {
                mGameRoot = transform.root.gameObject;
                mLauncherStatus = STATUS_NONE;
            }
            InitLocalizaLanguage();
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// While the local data loads, turns the status to 10 once localization, data and assets
        /// are all ready.
        /// </summary>
        protected virtual void Update()
        {
            // The subclass polls the status after this Update, and the failure may come before or
            // after its poll in a frame: it is held until a poll has seen it, then the game goes
            // on with the local resources.
            if (mFailedFrames >= 0 && ++mFailedFrames > 1)
            {
                mFailedFrames = -1;
                LoadLocal();
            }

            if (!mLocalLoading)
                return;

            if (!mGameLocalizaInited || !mGameDataInited)
            {
                mLocalLoading = false;
                TLog.Error("local data failed to load", "localization:{0},data:{1}", mGameLocalizaInited, mGameDataInited);
                mLauncherStatus = STATUS_LOAD_FAILED;
                return;
            }

            if (GameBundleInited)
            {
                mLocalLoading = false;
                mLauncherStatus = STATUS_READY;
            }
        }
        #endregion

        #region API methods
        /// <summary>
        /// Starts the launch once the localization is loaded: asks the patch source for its
        /// manifest, or loads the local data and assets when no patch source is set.
        /// </summary>
        protected void Init()
        {
            string url = ServerSetting.Instance.PatchURL;
            if (string.IsNullOrEmpty(url))
            {
                LoadLocal();
                return;
            }
            HttpRequest.StartHttpRequest(url, OnManifestLoaded, OnManifestFailed);
        }

        /// <summary>
        /// The player confirmed the resource download (status 120): every file of the manifest
        /// downloads at once, PreloadSize advancing over their whole size.
        /// </summary>
        protected void OnConfirmUpdateBundle()
        {
            if (mLauncherStatus != STATUS_UPDATE_RES || mPendingDownloads > 0)
                return;
            mDownloaded.Clear();
            mDownloadStatus = STATUS_NONE;
            mPendingDownloads = mManifest.files.Length;
            Uri source = new Uri(ServerSetting.Instance.PatchURL);
            foreach (PatchManifest.PatchFile file in mManifest.files)
            {
                PatchManifest.PatchFile patch = file;
                HttpRequest.StartHttpRequest(new Uri(source, patch.name).AbsoluteUri, mManifest.resVersion, patch.size,
                    delegate (WWWRequest www) { OnFileLoaded(patch, www); }, OnFileFailed);
            }
        }

        /// <summary>
        /// The player declined the optional app update (status 102) and plays on with the
        /// installed version: the resources are checked next.
        /// </summary>
        protected void OnCancelUpdateApplication()
        {
            if (mLauncherStatus != STATUS_UPDATE_APP)
                return;
            CheckResources();
        }

        /// <summary>
        /// Restarts the app once downloaded resources need it (status 101); how is up to the
        /// platform.
        /// </summary>
        protected abstract void OnApplicationRestart();
        #endregion

        #region API virtual_methods
        /// <summary>Loads the localization; sets GameLocalizaInited.</summary>
        protected abstract void InitLocalizaLanguage();

        /// <summary>Loads the local game data; sets GameDataInited.</summary>
        protected abstract void InitLocalGameData();

        /// <summary>Starts loading the local assets; GameBundleInited tells when they are ready.</summary>
        protected abstract void InitLocalAssets();

        protected abstract bool GameBundleInited { get; }
        #endregion

        #region inner_methods
        private void OnManifestFailed(WWWRequest www)
        {
            // A launcher destroyed meanwhile (the launcher scene reloaded) leaves it to the new one.
            if (this == null)
                return;
            mLauncherStatus = STATUS_PATCH_UNREACHABLE;
        }

        private void OnManifestLoaded(WWWRequest www)
        {
            if (this == null)
                return;
            Version current, minimum;
            mManifest = ReadManifest(www.Text, out current, out minimum);
            if (mManifest == null)
            {
                TLog.Error("patch manifest unreadable", "url:{0}", www.Url);
                mLauncherStatus = STATUS_PATCH_UNREADABLE;
                return;
            }

            Version installed;
            if (!Version.TryParse(Application.version, out installed))
            {
                TLog.Warning("app version unreadable", "version:{0}", Application.version);
            }
            else if (installed < minimum)
            {
                mLauncherStatus = STATUS_FORCE_UPDATE_APP;
                return;
            }
            else if (installed < current)
            {
                mLauncherStatus = STATUS_UPDATE_APP;
                return;
            }
            CheckResources();
        }

        /// <summary>
        /// The manifest, with its app versions; null when the text is not one (not its JSON, a
        /// version that does not parse, a file without a name inside the download folder or
        /// without its MD5).
        /// </summary>
        private static PatchManifest ReadManifest(string text, out Version current, out Version minimum)
        {
            current = minimum = null;
            PatchManifest manifest;
            try
            {
                manifest = JsonMapper.ToObject<PatchManifest>(text);
            }
            catch (Exception e)
            {
                TLog.Warning("patch manifest", "error:{0}", e.Message);
                return null;
            }
            if (manifest == null || !Version.TryParse(manifest.version, out current) || !Version.TryParse(manifest.minVersion, out minimum))
                return null;
            if (manifest.files == null)
                manifest.files = new PatchManifest.PatchFile[0];
            foreach (PatchManifest.PatchFile file in manifest.files)
            {
                if (file == null || ResourcePath(file.name) == null || file.size < 0 || string.IsNullOrEmpty(file.md5))
                    return null;
            }
            return manifest;
        }

        /// <summary>
        /// Resources newer than the recorded version: status 120 with their size; else the local
        /// data loads.
        /// </summary>
        private void CheckResources()
        {
            long total = 0;
            foreach (PatchManifest.PatchFile file in mManifest.files)
            {
                total += file.size;
            }
            if (mManifest.resVersion <= RecordedResVersion() || total == 0)
            {
                LoadLocal();
                return;
            }
            HttpRequest.PreloadSize[0] = 0;
            HttpRequest.PreloadSize[1] = total;
            mLauncherStatus = STATUS_UPDATE_RES;
        }

        private void OnFileLoaded(PatchManifest.PatchFile file, WWWRequest www)
        {
            if (this == null)
                return;
            byte[] bytes = www.Bytes ?? new byte[0];
            if (bytes.LongLength != file.size)
            {
                TLog.Warning("patch file size mismatch", "file:{0},size:{1},expected:{2}", file.name, bytes.LongLength, file.size);
                DownloadFailed(STATUS_SIZE_MISMATCH);
            }
            else if (!string.Equals(Convert.ToHexString(MD5.HashData(bytes)), file.md5, StringComparison.OrdinalIgnoreCase))
            {
                TLog.Warning("patch file hash mismatch", "file:{0}", file.name);
                DownloadFailed(STATUS_HASH_MISMATCH);
            }
            else
            {
                mDownloaded[file.name] = bytes;
            }
            FileDone();
        }

        /// <summary>The request failed; HttpRequest has counted it in DiscardRequestCount.</summary>
        private void OnFileFailed(WWWRequest www)
        {
            if (this == null)
                return;
            if (mDownloadStatus == STATUS_NONE)
                mDownloadStatus = STATUS_DOWNLOAD_FAILED;
            FileDone();
        }

        private void DownloadFailed(int status)
        {
            HttpRequest.DiscardRequestCount++;
            if (mDownloadStatus == STATUS_NONE)
                mDownloadStatus = status;
        }

        /// <summary>
        /// Once every file is in: all good, they are written and the version recorded, then the
        /// restart is asked for or the local data loads; else the first failure is reported.
        /// </summary>
        private void FileDone()
        {
            if (--mPendingDownloads > 0)
                return;
            if (mDownloadStatus == STATUS_NONE)
            {
                try
                {
                    foreach (KeyValuePair<string, byte[]> file in mDownloaded)
                    {
                        string path = ResourcePath(file.Key);
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllBytes(path, file.Value);
                    }
                    File.WriteAllText(Path.Combine(Application.persistentDataPath, RES_VERSION_FILE), mManifest.resVersion.ToString());
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    TLog.Error("patch write failed", "error:{0}", e.Message);
                    DownloadFailed(STATUS_WRITE_FAILED);
                }
            }
            mDownloaded.Clear();
            if (mDownloadStatus != STATUS_NONE)
            {
                mLauncherStatus = mDownloadStatus;
                mFailedFrames = 0;
            }
            else if (mManifest.restart)
            {
                mLauncherStatus = STATUS_RESTART;
            }
            else
            {
                LoadLocal();
            }
        }

        private static long RecordedResVersion()
        {
            string path = Path.Combine(Application.persistentDataPath, RES_VERSION_FILE);
            long version;
            return File.Exists(path) && long.TryParse(File.ReadAllText(path).Trim(), out version) ? version : 0;
        }

        /// <summary>Where a resource file goes: under the download folder, else null.</summary>
        private static string ResourcePath(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            string root = Path.GetFullPath(Path.Combine(Application.persistentDataPath, AssetsLoader.BUNDLE_FOLDER));
            string path = Path.GetFullPath(Path.Combine(root, name));
            return path.StartsWith(root + Path.DirectorySeparatorChar) ? path : null;
        }

        private void LoadLocal()
        {
            if (mLocalLoading || mLauncherStatus == STATUS_READY)
                return;
            mLauncherStatus = STATUS_LOADING;
            InitLocalGameData();
            InitLocalAssets();
            mLocalLoading = true;
        }
        #endregion

        #region API fields_property
        /// <summary>
        /// Root object of the game, kept across scene loads; destroying it lets the next launcher
        /// become the root.
        /// </summary>
        public static GameObject GAME_ROOT
        {
            get { return mGameRoot; }
        }

        public static int LauncherStatus
        {
            get { return mLauncherStatus; }
        }

        protected bool GameLocalizaInited
        {
            get { return mGameLocalizaInited; }
            set { mGameLocalizaInited = value; }
        }

        protected bool GameDataInited
        {
            get { return mGameDataInited; }
            set { mGameDataInited = value; }
        }
        #endregion
    }
}
