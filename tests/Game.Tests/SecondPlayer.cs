// The second client of the tests of what one player does to another: the in-process game is one
// client (the engine is static), so the other is the built Player (stubs/Player, copied beside the
// tests) in a process of its own, with its own data folder (XDG_DATA_HOME) and the in-process
// server's settings (the Player's --settings), driven through its standard input with the
// commands a user types, and read through its `tree`.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    public sealed class SecondPlayer : IDisposable
    {
        Process mProcess;
        readonly List<string> mOut = new List<string>();
        string mFolder;
        int mStarts;

        /// <summary>The account the Player was last signed in with.</summary>
        public string Account { get; private set; }

        /// <summary>
        /// The Player at its login screen, started afresh (a new data folder: nothing remembered)
        /// against the harness's server.
        /// </summary>
        public void Start(GameHarness g)
        {
            Dispose();
            mFolder = Path.Combine(g.DataPath, "second-player-" + (++mStarts));
            Directory.CreateDirectory(mFolder);
            string settings = Path.Combine(mFolder, "ServerSetting.json");
            LitJson.JsonData json = new LitJson.JsonData();
            foreach (System.Reflection.FieldInfo field in typeof(ServerSetting).GetFields())
            {
                object value = field.GetValue(ServerSetting.Instance);
                json[field.Name] = value is int ? new LitJson.JsonData((int)value) : new LitJson.JsonData((string)value);
            }
            File.WriteAllText(settings, json.ToJson());
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            start.ArgumentList.Add("--settings");
            start.ArgumentList.Add(settings);
            start.Environment["XDG_DATA_HOME"] = mFolder;
            mProcess = Process.Start(start);
            lock (mOut) mOut.Clear();
            mProcess.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (mOut) mOut.Add(e.Data); };
            mProcess.ErrorDataReceived += (sender, e) => { };
            mProcess.BeginOutputReadLine();
            mProcess.BeginErrorReadLine();
            Account = null;
            WaitFor(t => t.Any(l => l.Trim() == "ui_login"), "the second Player's login screen", 60);
        }

        /// <summary>Lines typed into the Player, a moment apart as a user types them.</summary>
        public void Send(params string[] lines)
        {
            foreach (string line in lines)
            {
                mProcess.StandardInput.WriteLine(line);
                mProcess.StandardInput.Flush();
                Thread.Sleep(150);
            }
        }

        /// <summary>
        /// The screen as `tree` prints it. An unknown command follows it: the Player answers that
        /// with its command list, which marks the tree's end.
        /// </summary>
        public List<string> Tree()
        {
            int from;
            lock (mOut) from = mOut.Count;
            Send("tree", "?");
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < 20)
            {
                lock (mOut)
                {
                    int end = mOut.FindIndex(from, l => l.StartsWith("commands:"));
                    if (end >= 0) return mOut.GetRange(from, end - from);
                }
                Assert.False(mProcess.HasExited, "the second Player ended");
                Thread.Sleep(50);
            }
            throw new TimeoutException("the second Player's tree");
        }

        /// <summary>Reads the screen until condition holds; fails after timeout seconds with what was awaited and the last screen.</summary>
        public List<string> WaitFor(Func<List<string>, bool> condition, string what, double timeout = 20)
        {
            Stopwatch clock = Stopwatch.StartNew();
            List<string> tree;
            while (!condition(tree = Tree()))
            {
                if (clock.Elapsed.TotalSeconds > timeout)
                {
                    Assert.Fail("Timed out waiting for " + what + " in the second Player; its screen: " + string.Join(" / ", tree.Where(l => l.Contains("\"") || l.StartsWith("    ")).Take(80)));
                }
                Thread.Sleep(300);
            }
            return tree;
        }

        /// <summary>Whether the screen shows a line with this object name (and, if given, this label text).</summary>
        public static bool Shows(List<string> tree, string name, string text = null)
        {
            return tree.Any(l => l.TrimStart().StartsWith(name) && (text == null ? l.Trim() == name || l.Trim().StartsWith(name + " ") : l.Contains("\"" + text + "\"")));
        }

        /// <summary>
        /// The Player in the lobby as the account's named player, its main screen shown: signed in
        /// from the login screen as the README does (a Player showing anything else is started
        /// afresh first), past the daily sign-in.
        /// </summary>
        public void InLobby(GameHarness g, string account, string name)
        {
            if (mProcess != null && !mProcess.HasExited && Account == account)
            {
                List<string> now = Tree();
                // Kicked (its account signed in elsewhere), it shows the disconnect dialog over the lobby.
                if (Shows(now, "UI_Main") && Shows(now, "PlyerName", name) && !Shows(now, "UI_WarningTips")) return;
            }
            Start(g);
            if (Shows(Tree(), "UI_Notice")) Send("click UI Root/UI_Notice/ConfirmBtn");
            Send("click UI Root/ui_login/AccountInput", "type " + account, "click UI Root/ui_login/PasswordInput", "type " + GameHarness.Password, "click UI Root/ui_login/LoginBtnListener");
            Account = account;
            // The lobby's main screen shows before the daily sign-in's reply opens its window over
            // it (and while it plays its hiding): the main screen is the lobby only once today is
            // signed on the server and the window is gone.
            GameServer.PlayerState st = g.Store.Players.Find(p => p.Account == account);
            List<string> tree = WaitFor(t => Shows(t, "UI_Activities") || Shows(t, "UI_Main") && SignedToday(st), "the lobby", 40);
            for (int i = 0; i < 10 && (!Shows(tree, "UI_Main") || Shows(tree, "UI_Activities")); i++)
            {
                Send(Shows(tree, "UI_RewardTips") ? "click UI Root/UI_RewardTips/QuitBtn" : "click UI Root/UI_Activities/BlackBtn");
                Thread.Sleep(1000);
                tree = Tree();
            }
            WaitFor(t => Shows(t, "UI_Main") && Shows(t, "PlyerName", name), "the lobby's main screen of " + name);
        }

        static bool SignedToday(GameServer.PlayerState st)
        {
            lock (st) return st.SignDay == GameServer.PlayerState.Today;
        }

        public void Dispose()
        {
            if (mProcess != null)
            {
                if (!mProcess.HasExited)
                {
                    try
                    {
                        mProcess.StandardInput.WriteLine("quit");
                        mProcess.StandardInput.Flush();
                    }
                    catch (IOException)
                    {
                    }
                    if (!mProcess.WaitForExit(5000)) mProcess.Kill(true);
                }
                mProcess.Dispose();
                mProcess = null;
            }
            Account = null;
        }
    }
}
