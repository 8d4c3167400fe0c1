// Stand-in for the game's servers: the gate/game server the client keeps a TCP connection to, and
// the web server it reads its notice board, news banners and patch manifest from. It is not the
// real server: it holds its players in memory (PlayerStore.cs: one per account) and answers each
// request with the reply the client's handler reads, worked out from the request and the state of
// the player signed in on that connection (and of the players it reaches), with plain rules. It speaks
// the client's own protocol code (Assembly-CSharp's NetPacket classes, framed by
// ElvaZoEngine.Net.PacketFrame) on 127.0.0.1, at the ports of Data/ServerSetting.json, and reads
// the same config tables as the client (Data/Config through ConfigDatabase).
//
// Usage: GameServer [account password [name]]... — starts with those user-name accounts already
// registered, in groups of three (a named player signs in straight to the lobby; the last group
// may leave the name out); without arguments the store is empty until clients register accounts
// or sign in through the platform SDK.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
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
