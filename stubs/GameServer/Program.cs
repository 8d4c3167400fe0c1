// Stand-in for the game's servers: the gate/game server the client keeps a TCP connection to, and
// the web server it reads its notice board, news banners and patch manifest from. It is not the
// real server: it holds its players in memory (PlayerStore.cs: one per account) and answers each
// request with the reply the client's handler reads, worked out from the request and the state of
// the player signed in on that connection (and of the players it reaches), with plain rules. It speaks
// the client's own protocol code (Assembly-CSharp's NetPacket classes, framed by
// ElvaZoEngine.Net.PacketFrame) on 127.0.0.1, at the ports of Data/ServerSetting.json, and reads
// the same config tables as the client (Data/Config through ConfigDatabase).
//
// Usage: GameServer [options] [account password [name]]... — starts with those user-name accounts
// already registered, in groups of three (a named player signs in straight to the lobby; the last
// group may leave the name out); without arguments the store is empty until clients register
// accounts or sign in through the platform SDK. Options (taken out before the accounts are read):
//   --gm <account>          that account's player has GM level 1 from its next sign-in (the chat's
//                           Command tab, whose commands Handlers.GMCommand carries out)
//   --app-version <v>[,<m>] the patch manifest's newest app version v (an older client is offered
//                           the update) and oldest allowed one m (an older client must update)
//   --resources <folder>    the folder's files served as a newer resource version to download
//   --resources-restart <folder>  the same, and the downloaded set needs an app restart
using System;
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>The accounts that --gm made GMs; their players get GM level 1 at sign-in.</summary>
        public static readonly HashSet<string> GmAccounts = new HashSet<string>();

        public static int Main(string[] args)
        {
            string appVersion = null, resources = null;
            bool restart = false;
            List<string> positional = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string option = args[i];
                if (!option.StartsWith("--"))
                {
                    positional.Add(option);
                }
                else if (i + 1 >= args.Length)
                {
                    Console.Error.WriteLine("GameServer: {0} needs a value", option);
                    return 1;
                }
                else if (option == "--gm")
                {
                    GmAccounts.Add(args[++i]);
                }
                else if (option == "--app-version")
                {
                    appVersion = args[++i];
                }
                else if (option == "--resources" || option == "--resources-restart")
                {
                    resources = args[++i];
                    restart = option == "--resources-restart";
                }
                else
                {
                    Console.Error.WriteLine("GameServer: unknown option {0}", option);
                    return 1;
                }
            }
            args = positional.ToArray();

            if (!ConfigDatabase.Instance.Init())
            {
                Console.Error.WriteLine("GameServer: the config tables under " + ConfigDatabase.ConfigPath + " did not load");
                return 1;
            }

            ServerSetting setting = ServerSetting.Instance;
            PlayerStore store = new PlayerStore();
            foreach (string line in store.AddAccounts(args))
            {
                Console.WriteLine("GameServer: " + line);
            }
            GateServer gate = new GateServer(setting.GateServPort, store);
            WebServer web = new WebServer(setting.NoticeURL, setting.NewsInfo, setting.PatchURL, store);
            if (appVersion != null && !web.ServeAppVersion(appVersion))
            {
                Console.Error.WriteLine("GameServer: --app-version {0} is not a version (or version,oldest allowed)", appVersion);
                return 1;
            }
            if (resources != null && !web.ServeResources(resources, restart))
            {
                Console.Error.WriteLine("GameServer: no folder {0}", resources);
                return 1;
            }
            gate.Start();
            web.Start();
            Console.WriteLine("GameServer: gate on 127.0.0.1:{0}, web on {1}", setting.GateServPort, web.Prefix);

            // Runs until the process is stopped (Ctrl+C).
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();

            gate.Stop();
            web.Stop();
            return 0;
        }
    }
}
