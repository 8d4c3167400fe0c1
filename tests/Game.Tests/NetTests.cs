using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ElvaZoEngine.Net;
using UnityEngine;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Game.Bridge;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game connection's rules: PacketFrame's framing, SSocket's dispatch and stages against a
    /// peer of the test's own (127.0.0.1, a free port), and the status code rules of
    /// StatusMessageHandlerAdapter.
    /// </summary>
    [Collection(GameCollection.Name)]
    public class NetTests : IDisposable
    {
        class Raw : IPacket
        {
            public ProtocolCategory Category { get; set; }
            public short Code { get; set; }
            public byte[] Payload = new byte[0];
            public void Write(BinaryWriter writer) { writer.Write(Payload); }
        }

        readonly GameHarness G;
        readonly TcpListener mPeer = new TcpListener(IPAddress.Loopback, 0);
        readonly GameObject mHost = new GameObject("test socket");
        readonly SSocket mSocket;

        public NetTests(GameHarness g)
        {
            G = g;
            mPeer.Start();
            mSocket = mHost.AddComponent<SSocket>();
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(mHost);
            mPeer.Stop();
        }

        IPEndPoint PeerEnd
        {
            get { return (IPEndPoint)mPeer.LocalEndpoint; }
        }

        /// <summary>Connects the socket with a first request and returns the peer's side.</summary>
        NetworkStream Connect(IPacket first)
        {
            mSocket.Connect(PeerEnd, first);
            TcpClient client = mPeer.AcceptTcpClient();
            G.RunUntil(() => mSocket.Stage == SStage.READY, "the connect");
            return client.GetStream();
        }

        // ------------------------------------------------------------ PacketFrame

        [Fact]
        public void Frame_RequestAndReplyCarryTheirHeaderAndPayload()
        {
            byte[] request = PacketFrame.EncodeRequest(new Raw { Category = ProtocolCategory.Web, Code = 9, Payload = new byte[] { 1, 2, 3 } });
            Assert.Equal(new byte[] { 7, 0, 0, 0, 3, 0, 9, 0, 1, 2, 3 }, request);
            short category, code;
            int status;
            byte[] payload;
            Assert.True(PacketFrame.ReadRequest(new MemoryStream(request), out category, out code, out payload));
            Assert.Equal(((short)ProtocolCategory.Web, (short)9), (category, code));
            Assert.Equal(new byte[] { 1, 2, 3 }, payload);

            byte[] reply = PacketFrame.EncodeReply(5, -2, 930020003, new byte[] { 4 });
            PacketFrame.DecodeReply(reply, 0, out category, out code, out status, out payload);
            Assert.Equal(((short)5, (short)-2, 930020003), (category, code, status));
            Assert.Equal(new byte[] { 4 }, payload);
        }

        [Fact]
        public void Frame_SizeWaitsForTheWholeFrameAndRejectsBadLengths()
        {
            byte[] one = PacketFrame.EncodeReply(1, 1, 1, new byte[] { 9, 9 });
            byte[] two = new byte[one.Length * 2];
            one.CopyTo(two, 0);
            one.CopyTo(two, one.Length);
            Assert.Equal(0, PacketFrame.FrameSize(two, 0, 3));
            Assert.Equal(0, PacketFrame.FrameSize(two, 0, one.Length - 1));
            Assert.Equal(one.Length, PacketFrame.FrameSize(two, 0, two.Length));
            Assert.Equal(one.Length, PacketFrame.FrameSize(two, one.Length, one.Length));
            Assert.Throws<IOException>(() => PacketFrame.FrameSize(new byte[] { 0xFF, 0xFF, 0xFF, 0x7F }, 0, 4));
            Assert.Throws<IOException>(() => PacketFrame.FrameSize(new byte[] { 2, 0, 0, 0, 0, 0 }, 0, 6));
        }

        [Fact]
        public void Frame_StreamEndsCleanOrCutShort()
        {
            short category, code;
            byte[] payload;
            Assert.False(PacketFrame.ReadRequest(new MemoryStream(), out category, out code, out payload));
            byte[] request = PacketFrame.EncodeRequest(2, 4, new byte[] { 1, 2, 3, 4 });
            Assert.Throws<IOException>(() => PacketFrame.ReadRequest(new MemoryStream(request, 0, request.Length - 1), out category, out code, out payload));
            Assert.Throws<IOException>(() => PacketFrame.ReadRequest(new MemoryStream(request, 0, 2), out category, out code, out payload));
        }

        // ------------------------------------------------------------ SSocket

        [Fact]
        public void Socket_DispatchesByCategoryAndCodeAcrossSplitReads()
        {
            List<string> got = new List<string>();
            mSocket.RegisterProtocolHandler(ProtocolCategory.Web, 5, ios => got.Add("web " + ios.ReadInt32()));
            mSocket.RegisterProtocolHandler(ProtocolCategory.Chat, 5, ios => got.Add("chat " + ios.ReadInt32()));
            NetworkStream peer = Connect(new Raw { Category = ProtocolCategory.Web, Code = 5 });
            short category, code;
            byte[] payload;
            Assert.True(PacketFrame.ReadRequest(peer, out category, out code, out payload));
            Assert.Equal((short)5, mSocket.SentProtocolCode);

            // A push split across two writes, then the reply.
            byte[] push = PacketFrame.EncodeReply((short)ProtocolCategory.Chat, 5, PacketFrame.STATUS_OK, BitConverter.GetBytes(7));
            peer.Write(push, 0, 5);
            peer.Flush();
            G.Step(3);
            Assert.Empty(got);
            peer.Write(push, 5, push.Length - 5);
            byte[] reply = PacketFrame.EncodeReply((short)ProtocolCategory.Web, 5, PacketFrame.STATUS_OK, BitConverter.GetBytes(8));
            peer.Write(reply, 0, reply.Length);
            G.RunUntil(() => got.Count == 2, "the push and the reply");
            Assert.Equal(new[] { "chat 7", "web 8" }, got);
            Assert.Equal((short)0, mSocket.SentProtocolCode);

            // Registering again replaces the handler, null removes it, a status other than OK
            // reaches no handler.
            mSocket.RegisterProtocolHandler(ProtocolCategory.Chat, 5, ios => got.Add("chat again " + ios.ReadInt32()));
            mSocket.RegisterProtocolHandler(ProtocolCategory.Web, 5, null);
            peer.Write(reply, 0, reply.Length);
            byte[] refused = PacketFrame.EncodeReply((short)ProtocolCategory.Chat, 5, 930020003, BitConverter.GetBytes(9));
            peer.Write(refused, 0, refused.Length);
            peer.Write(push, 0, push.Length);
            G.RunUntil(() => got.Count == 3, "the second push");
            G.Step(3);
            Assert.Equal("chat again 7", got[2]);
            Assert.Equal(3, got.Count);
        }

        [Fact]
        public void Socket_PacketsWaitForTheConnectionAndARemoteCloseDisconnects()
        {
            mSocket.Send(new Raw { Category = ProtocolCategory.System, Code = 1 });
            NetworkStream peer = Connect(new Raw { Category = ProtocolCategory.System, Code = 2 });
            short category, code;
            byte[] payload;
            Assert.True(PacketFrame.ReadRequest(peer, out category, out code, out payload));
            Assert.Equal((short)1, code);
            Assert.True(PacketFrame.ReadRequest(peer, out category, out code, out payload));
            Assert.Equal((short)2, code);
            Assert.True(mSocket.IsConnected);

            peer.Socket.Close();
            G.RunUntil(() => mSocket.Stage == SStage.DISCONNECT, "the disconnect after the peer closed");
            Assert.False(mSocket.IsConnected);
            Assert.Equal((short)0, mSocket.SentProtocolCode);
        }

        [Fact]
        public void Socket_RefusedConnectFails()
        {
            IPEndPoint closed = PeerEnd;
            mPeer.Stop();
            mSocket.Connect(closed, new Raw { Category = ProtocolCategory.System, Code = 1 });
            G.RunUntil(() => mSocket.Stage == SStage.FAILED, "the failed connect");
            Assert.False(mSocket.IsConnected);
        }

        // ------------------------------------------------------------ packets

        [Fact]
        public void Codec_RecordsTravelWholeWithSharedAndMissingEntries()
        {
            WelbeDex.Classes.DataDesc.Serialize.Hero hero = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(ConfigDatabase.Instance.GetList<WelbeDex.Classes.DataDesc.Serialize.Hero>()[0].Idx);
            hero.Level = 7;
            hero.Exp = 1234;
            WelbeDex.Classes.Net.Protocol.NetPacket.SyncHero sent = new WelbeDex.Classes.Net.Protocol.NetPacket.SyncHero
            {
                LuckHeros = new Dictionary<int, int> { { 3, 4 } },
                HeroList = new[] { hero, null, hero },
            };
            MemoryStream wire = new MemoryStream();
            sent.Write(new BinaryWriter(wire));
            wire.Position = 0;
            WelbeDex.Classes.Net.Protocol.NetPacket.SyncHero got = new WelbeDex.Classes.Net.Protocol.NetPacket.SyncHero();
            got.Read(new BinaryReader(wire));

            Assert.Equal(wire.Length, wire.Position);
            Assert.Equal(4, got.LuckHeros[3]);
            Assert.Equal(3, got.HeroList.Length);
            Assert.Null(got.HeroList[1]);
            Assert.Same(got.HeroList[0], got.HeroList[2]);
            Assert.Equal((hero.Idx, hero.Name, 7, 1234), (got.HeroList[0].Idx, got.HeroList[0].Name, got.HeroList[0].Level, got.HeroList[0].Exp));
            Assert.Equal(hero.SkillList.Select(k => k.Idx), got.HeroList[0].SkillList.Select(k => k.Idx));

            GamePlayer player = new GamePlayer { Name = "p", Gold = 9 };
            player.ExpFoster[1, 1] = 5;
            MemoryStream snapshot = new MemoryStream();
            new WelbeDex.Classes.Net.Protocol.NetPacket.SnapshotPlayer { Player = player }.Write(new BinaryWriter(snapshot));
            snapshot.Position = 0;
            WelbeDex.Classes.Net.Protocol.NetPacket.SnapshotPlayer back = new WelbeDex.Classes.Net.Protocol.NetPacket.SnapshotPlayer();
            back.Read(new BinaryReader(snapshot));
            Assert.Equal(("p", 9, 5), (back.Player.Name, back.Player.Gold, back.Player.ExpFoster[1, 1]));
        }

        // ------------------------------------------------------------ status codes

        [Fact]
        public void Status_RangesPickTheDefaultHandlerAfterTheProtocolsOwn()
        {
            StatusMessageHandlerAdapter adapter = StatusMessageHandlerAdapter.Instance;
            List<string> got = new List<string>();
            const short protocol = 31111;
            adapter.RegisterHandler(ProtocolCategory.GameScene, protocol, s => got.Add("own " + s));
            adapter.RegisterHandler(ProtocolCategory.Chat, 31112, s => got.Add("chat " + s));
            adapter.RegisterDefaultHandler(s => got.Add("warning " + s), s => got.Add("error " + s));
            try
            {
                Assert.True(adapter.HandlerAgent(ProtocolCategory.GameScene, protocol, adapter.Status_Code_OK));
                Assert.Empty(got);
                Assert.False(adapter.HandlerAgent(ProtocolCategory.GameScene, protocol, 930000001));
                Assert.False(adapter.HandlerAgent(ProtocolCategory.GameScene, protocol, 949999999));
                Assert.False(adapter.HandlerAgent(ProtocolCategory.GameScene, protocol, 950000000));
                Assert.False(adapter.HandlerAgent(ProtocolCategory.Chat, 31112, 939999999));
                Assert.Equal(new[] { "own 930000001", "warning 930000001", "own 949999999", "error 949999999", "own 950000000", "warning 939999999" }, got);
            }
            finally
            {
                adapter.UnRegisterHandler(protocol);
                // The game's own defaults back: GUIBridge registers them in its Awake.
                G.Relaunch();
            }
        }
    }
}
