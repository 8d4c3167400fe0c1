// Stand-in for the game's servers: the gate/game server the client keeps a TCP connection to, and
// the web server it reads its notice board, news banners and patch manifest from. It is not the
// real server: it holds one player in memory and answers each request with the reply the client's
// handler reads, worked out from the request and that player's state, with plain rules. It speaks
// the client's own protocol code (Assembly-CSharp's NetPacket classes, framed by
// ElvaZoEngine.Net.PacketFrame) on 127.0.0.1, at the ports of Data/ServerSetting.json, and reads
// the same config tables as the client (Data/Config through ConfigDatabase).
//
// Usage: GameServer [account password [name]] — starts with that user-name account already
// registered (and its player named, so it signs in straight to the lobby); without arguments the
// store is empty until the client registers an account or signs in through the platform SDK.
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
            PlayerState state = new PlayerState();
            if (args.Length >= 2)
            {
                state.NewPlayer();
                state.Account = args[0];
                state.Password = args[1];
                if (args.Length >= 3)
                {
                    state.Player.Name = args[2];
                }
                Console.WriteLine("GameServer: account {0} registered{1}", args[0], args.Length >= 3 ? ", player " + args[2] : string.Empty);
            }
            GateServer gate = new GateServer(setting.GateServPort, state);
            WebServer web = new WebServer(setting.NoticeURL, setting.NewsInfo, setting.PatchURL, state);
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
