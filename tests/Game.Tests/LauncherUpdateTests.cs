using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ElvaZoEngine.Base;
using ElvaZoEngine.Net.Http;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The launcher's update check (L3 patch download, L4 app update and restart prompts):
    /// the web stand-in serves a newer app version or a folder of resources as its start
    /// arguments have it (--app-version, --resources), then the launcher is started again as the
    /// game's logout does it, and the prompts of AppLaucher.OnStatusChange are answered.
    /// </summary>
    [Collection(GameCollection.Name)]
    public class LauncherUpdateTests
    {
        /// <summary>
        /// The progress label counts whole MiB: the test's 3 * MiB + 12345 bytes show as "(0M/3M)"
        /// before the download, the part below a MiB dropped.
        /// </summary>
        const int MiB = 1024 * 1024;
        const string Bundle = "patch_test";

        readonly GameHarness G;

        public LauncherUpdateTests(GameHarness g)
        {
            G = g;
        }

        /// <summary>
        /// The downloaded bundle lands here; the tests compare its bytes or require it absent.
        /// </summary>
        string BundlePath
        {
            get { return Path.Combine(G.DataPath, AssetsLoader.BUNDLE_FOLDER, Bundle); }
        }

        /// <summary>The folder the server serves the resources of, and the bundle's file in it.</summary>
        string Folder
        {
            // A sibling of the data folder, so Reset can delete the served folder whole without
            // touching the launcher's own files.
            get { return G.DataPath + "-patch"; }
        }

        string Served
        {
            get { return Path.Combine(Folder, Bundle); }
        }

        /// <summary>The resource version the launcher recorded, 0 before any download.</summary>
        long Recorded()
        {
            string path = Path.Combine(G.DataPath, "ResVersion");
            // A missing file reads as 0; text that is not a whole number makes long.Parse throw
            // and fails the test.
            return File.Exists(path) ? long.Parse(File.ReadAllText(path)) : 0;
        }

        static byte[] Bytes(int count, int seed)
        {
            byte[] bytes = new byte[count];
            // A seeded Random gives the same bytes for the same seed in one runtime, and different
            // bytes of the same length for another seed (the MD5 test relies on this).
            new System.Random(seed).NextBytes(bytes);
            return bytes;
        }

        /// <summary>The server serves a folder with the bundle (--resources, or --resources-restart).</summary>
        void Serve(byte[] bundle, bool restart = false)
        {
            // File.WriteAllBytes does not create folders, so the folder comes first.
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Served, bundle);
            Assert.True(G.Web.ServeResources(Folder, restart));
        }

        /// <summary>Starts the launcher again (the game's logout) until it shows the prompt of status.</summary>
        void Launch(int status)
        {
            // FindObjectOfType returns null when no AppLaucher is live, and the call then throws.
            Object.FindObjectOfType<AppLaucher>().OnLogout(null);
            // The status alone is not enough: the wait also needs the prompt, which may show a
            // frame after the status changes.
            G.RunUntil(() => Launcher.LauncherStatus == status && G.Warning != null, "launcher status " + status + " and its prompt", 20);
        }

        /// <summary>Confirms the download; runs until the failure dialog shows, with the statuses passed.</summary>
        List<int> ConfirmFailingDownload(int failed)
        {
            // Only statuses present at a poll are recorded; one that starts and ends between two
            // polls is not in the list.
            List<int> seen = new List<int>();
            G.ConfirmWarning();
            G.RunUntil(() =>
            {
                seen.Add(Launcher.LauncherStatus);
                // The dialog is told by its text with this failure count, so an earlier failure
                // dialog with another count does not end the wait.
                return G.Warning != null && G.Texts(G.Warning.gameObject).Contains(LTLocalization.Get(920010026, failed));
            }, "the download failure dialog");
            return seen;
        }

        /// <summary>After a failed download the game plays on with its resources, to the login.</summary>
        void AssertPlaysOnWithoutTheDownload(long recorded)
        {
            // The login comes up while the failure dialog still shows; it is confirmed only after.
            G.RunUntil(() => G.LoginScreen != null && Launcher.LauncherStatus == Launcher.STATUS_READY, "the login after the failed download");
            G.ConfirmWarning();
            G.RunUntil(() => G.Warning == null, "the failure dialog to close");
            Assert.False(File.Exists(BundlePath), "nothing is written");
            Assert.Equal(recorded, Recorded());
        }

        /// <summary>
        /// Serves no resources, no restart, and the running app's version as both latest and
        /// minimum, so the next launch prompts for nothing.
        /// </summary>
        void Reset()
        {
            G.Web.ResourceFolder = null;
            G.Web.ResRestart = false;
            G.Web.AppVersion = G.Web.MinAppVersion = Application.version;
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            if (File.Exists(BundlePath)) File.Delete(BundlePath);
            // Directory.Delete without recursion removes only an empty folder, as the
            // write-failure test leaves.
            if (Directory.Exists(BundlePath)) Directory.Delete(BundlePath);
        }

        [Fact]
        public void L3_NewerResourcesAreConfirmedByTheirSizeThenDownloadedWithTheProgress()
        {
            byte[] bundle = Bytes(3 * MiB + 12345, 1);
            try
            {
                long recorded = Recorded();
                Serve(bundle);
                Launch(Launcher.STATUS_UPDATE_RES);
                Assert.Contains(LTLocalization.Get(920010008, 3), G.Texts(G.Warning.gameObject));
                UI_Patch_View patch = Object.FindObjectOfType<UI_Patch_View>();
                Assert.Equal(LTLocalization.Get(920010015), patch.LoadingTips.text);
                Assert.Equal(LTLocalization.Get(920880001, 0) + "(0M/3M)", patch.Label.text);

                G.ConfirmWarning();
                List<string> bar = new List<string>();
                G.RunUntil(() =>
                {
                    // Labels are collected only at or past STATUS_UPDATE_RES, so the bar is
                    // checked while the download runs.
                    if (Launcher.LauncherStatus >= Launcher.STATUS_UPDATE_RES) bar.Add(patch.Label.text);
                    return G.LoginScreen != null && Launcher.LauncherStatus == Launcher.STATUS_READY;
                }, "the login after the download", 20);
                // The bar counts the downloaded MiB against the whole size, never going back.
                List<int> done = bar.Select(text => Regex.Match(text, @"\((\d+)M/3M\)$")).Select(m => m.Success ? int.Parse(m.Groups[1].Value) : -1).ToList();
                Assert.DoesNotContain(-1, done);
                // OrderBy keeps equal values, so the list equals its sorted copy only if the MiB
                // count never drops.
                Assert.Equal(done.OrderBy(d => d), done);

                Assert.Equal(bundle, File.ReadAllBytes(BundlePath));
                Assert.True(Recorded() > recorded, "a newer resource version is recorded");
                Assert.Equal(LTLocalization.Get(920010016), patch.LoadingTips.text);
            }
            finally
            {
                Reset();
            }
        }

        [Fact]
        public void L4_AForcedAppUpdateOpensTheStoreAndGoesNoFurther()
        {
            try
            {
                // Two versions, both newer than the running app: the launcher takes the forced
                // path, STATUS_FORCE_UPDATE_APP.
                Assert.True(G.Web.ServeAppVersion("1.1.0,1.1.0"));
                Launch(Launcher.STATUS_FORCE_UPDATE_APP);
                Assert.Contains(LTLocalization.Get(920010021), G.Texts(G.Warning.gameObject));
                // Counted before the confirm, so exactly one URL opened can be checked.
                int opened = EngineHost.OpenedUrls.Count;
                G.ConfirmWarning();
                Assert.Equal(opened + 1, EngineHost.OpenedUrls.Count);
                Assert.Equal(ServerSetting.Instance.AppStoreUrl, EngineHost.OpenedUrls.Last());
                G.Wait(1);
                // A second later the status has not moved on: a forced update leaves no way to the
                // login.
                Assert.Equal(Launcher.STATUS_FORCE_UPDATE_APP, Launcher.LauncherStatus);
                Assert.Null(G.LoginScreen);
            }
            finally
            {
                Reset();
            }
        }

        [Fact]
        public void L4_AnOptionalAppUpdateCanBeDeclined()
        {
            try
            {
                // A single newer version gives the optional prompt, STATUS_UPDATE_APP.
                Assert.True(G.Web.ServeAppVersion("1.1.0"));
                Launch(Launcher.STATUS_UPDATE_APP);
                Assert.Contains(LTLocalization.Get(920010020), G.Texts(G.Warning.gameObject));
                int opened = EngineHost.OpenedUrls.Count;
                G.Click(G.Warning.GetComponent<UI_WarningTips_View>().CancleBtn);
                G.RunUntil(() => G.LoginScreen != null && Launcher.LauncherStatus == Launcher.STATUS_READY, "the login after declining");
                Assert.Null(G.Warning);
                Assert.Equal(opened, EngineHost.OpenedUrls.Count);
            }
            finally
            {
                Reset();
            }
        }

        [Fact]
        public void L4_ResourcesThatNeedARestartAskForIt()
        {
            try
            {
                long recorded = Recorded();
                Serve(Bytes(5000, 2), true);
                Launch(Launcher.STATUS_UPDATE_RES);
                G.ConfirmWarning();
                G.RunUntil(() => Launcher.LauncherStatus == Launcher.STATUS_RESTART && G.Warning != null, "the restart prompt");
                Assert.Contains(LTLocalization.Get(920010025), G.Texts(G.Warning.gameObject));
                // The new resource version is recorded before the restart prompt shows.
                Assert.True(Recorded() > recorded, "a newer resource version is recorded");
                Assert.Null(G.LoginScreen);
            }
            finally
            {
                Reset();
            }
        }

        [Fact]
        public void L3_AFileThatFailsToDownloadIsCountedAndTheGamePlaysOn()
        {
            try
            {
                long recorded = Recorded();
                Serve(Bytes(5000, 3));
                Launch(Launcher.STATUS_UPDATE_RES);
                // The file is gone from the patch source by the time the player confirms.
                File.Delete(Served);
                // The next discard count, read after the prompt, so the dialog's text is expected
                // with exactly this number.
                int failed = HttpHelper.HttpRequest.DiscardRequestCount + 1;
                Assert.Contains(Launcher.STATUS_DOWNLOAD_FAILED, ConfirmFailingDownload(failed));
                Assert.Equal(failed, HttpHelper.HttpRequest.DiscardRequestCount);
                AssertPlaysOnWithoutTheDownload(recorded);
            }
            finally
            {
                Reset();
            }
        }

        [Fact]
        public void L3_AFileThatDiffersFromTheManifestIsDiscarded()
        {
            try
            {
                long recorded = Recorded();
                Serve(Bytes(5000, 4));
                Launch(Launcher.STATUS_UPDATE_RES);
                // Same size, other bytes: only the MD5 tells.
                File.WriteAllBytes(Served, Bytes(5000, 5));
                int failed = HttpHelper.HttpRequest.DiscardRequestCount + 1;
                Assert.Contains(Launcher.STATUS_HASH_MISMATCH, ConfirmFailingDownload(failed));
                AssertPlaysOnWithoutTheDownload(recorded);
            }
            finally
            {
                Reset();
            }
        }

        [Fact]
        public void L3_ADownloadThatCannotBeWrittenIsReported()
        {
            try
            {
                long recorded = Recorded();
                Serve(Bytes(5000, 6));
                Launch(Launcher.STATUS_UPDATE_RES);
                // A folder stands where the file goes.
                Directory.CreateDirectory(BundlePath);
                int failed = HttpHelper.HttpRequest.DiscardRequestCount + 1;
                Assert.Contains(Launcher.STATUS_WRITE_FAILED, ConfirmFailingDownload(failed));
                // Removed before the launcher goes on; Reset removes it too if an assert fails
                // first.
                Directory.Delete(BundlePath);
                AssertPlaysOnWithoutTheDownload(recorded);
            }
            finally
            {
                Reset();
            }
        }

        [Fact]
        public void L3_AnUnreachablePatchSourceAsksToCheckTheNetworkAndTriesAgain()
        {
            // Restored in finally, so a failure leaves the real patch source for the tests that
            // follow.
            string url = ServerSetting.Instance.PatchURL;
            try
            {
                // Port 0 lets the system pick a free port; stopping the listener leaves nothing
                // listening there, so connecting to it fails.
                System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                probe.Start();
                int closed = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                ServerSetting.Instance.PatchURL = "http://127.0.0.1:" + closed + "/patch/manifest.json";
                Launch(Launcher.STATUS_PATCH_UNREACHABLE);
                Assert.Contains(LTLocalization.Get(920010028), G.Texts(G.Warning.gameObject));
                Assert.Null(G.LoginScreen);

                // Restored before the confirm, so the retry reaches the served manifest.
                ServerSetting.Instance.PatchURL = url;
                G.ConfirmWarning();
                G.RunUntil(() => G.LoginScreen != null && Launcher.LauncherStatus == Launcher.STATUS_READY, "the login after trying again", 20);
            }
            finally
            {
                ServerSetting.Instance.PatchURL = url;
            }
        }
    }
}
