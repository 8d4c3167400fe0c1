using UnityEngine;
using ElvaZoEngine.Utils;

namespace ElvaZoEngine.Base
{
    /// <summary>
    /// Start of the game: loads the localization, then (once Init is called) the local game data
    /// and assets, and reports its progress in LauncherStatus:
    /// 0 not started, 1 loading the local data, 10 local data, localization and assets ready,
    /// 110 the local data or localization failed to load.
    /// The update states (101 restart, 102 optional and 103 forced app update, 120 resources to
    /// download, 1201-1204 download failures) belong to a patch server; without an update to
    /// apply the launcher goes straight from 1 to 10.
    /// </summary>
    public class Launcher : MonoBehaviour
    {
        public const int STATUS_NONE = 0;
        public const int STATUS_LOADING = 1;
        public const int STATUS_READY = 10;
        public const int STATUS_LOAD_FAILED = 110;

        private static GameObject mGameRoot;
        private static int mLauncherStatus = STATUS_NONE;

        private bool mGameLocalizaInited;
        private bool mGameDataInited;
        private bool mLocalLoading;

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
        /// Starts the launch once the localization is loaded. There is no update to download, so
        /// the local data and assets load right away.
        /// </summary>
        protected void Init()
        {
            LoadLocal();
        }

        /// <summary>
        /// The player confirmed the resource download; with nothing left to download the local
        /// data loads.
        /// </summary>
        protected void OnConfirmUpdateBundle()
        {
            LoadLocal();
        }

        /// <summary>
        /// The player declined the optional app update and plays on with the installed version.
        /// </summary>
        protected void OnCancelUpdateApplication()
        {
            LoadLocal();
        }

        /// <summary>
        /// Restarting the process is up to the platform; the plain launcher quits.
        /// </summary>
        protected virtual void OnApplicationRestart()
        {
            Application.Quit();
        }
        #endregion

        #region API virtual_methods
        protected virtual void InitLocalizaLanguage()
        {
        }

        protected virtual void InitLocalGameData()
        {
        }

        protected virtual void InitLocalAssets()
        {
        }

        protected virtual bool GameBundleInited
        {
            get { return true; }
        }
        #endregion

        #region inner_methods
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
