using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ElvaZoEngine.Net;
using UnityEngine;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Game.Bridge;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game connection's rules: SSocket's framing, dispatch and stages against a peer of the
    /// test's own (127.0.0.1, a free port), and the status code rules of
    /// StatusMessageHandlerAdapter.
    /// </summary>
    [Collection(GameCollection.Name)]
    public class NetTests : IDisposable
    {
        class Raw : IPacket
        {
            public ProtocolCategory Category { get; set; }
            public short Code { get; set; }
            /// <summary>
            /// An empty payload by default, so Write puts out only the frame's header fields.
            /// </summary>
            public byte[] Payload = new byte[0];
            public void Write(BinaryWriter writer) { writer.Write(Payload); }
        }

        readonly GameHarness G;
        /// <summary>
        /// Port 0 lets the system pick a free port, which PeerEnd reads back after Start.
        /// </summary>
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
            // The host, and with it the SSocket, goes before the listener stops.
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
            // The accept has to come first, or the socket could never reach READY.
            G.RunUntil(() => mSocket.Stage == SStage.READY, "the connect");
            return client.GetStream();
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
            // While a request waits for its reply, SentProtocolCode holds its code; the reply's
            // arrival sets it back to 0.
            Assert.Equal((short)5, mSocket.SentProtocolCode);

            // A push split across two writes, then the reply.
            byte[] push = PacketFrame.EncodeReply((short)ProtocolCategory.Chat, 5, PacketFrame.STATUS_OK, BitConverter.GetBytes(7));
            // Only the first 5 bytes of the push are sent, so no handler may fire until the rest
            // of the frame arrives.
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
            // The push was written last, so once it arrives the Web reply and the refused Chat
            // reply ahead of it have been read too; the three extra steps give either of them a
            // chance to add an entry.
            G.RunUntil(() => got.Count == 3, "the second push");
            G.Step(3);
            Assert.Equal("chat again 7", got[2]);
            Assert.Equal(3, got.Count);
        }

        [Fact]
        public void Socket_PacketsWaitForTheConnectionAndARemoteCloseDisconnects()
        {
            // A packet sent before Connect is held and must reach the peer ahead of the connect's
            // own first request, code 1 before code 2.
            mSocket.Send(new Raw { Category = ProtocolCategory.System, Code = 1 });
            NetworkStream peer = Connect(new Raw { Category = ProtocolCategory.System, Code = 2 });
            short category, code;
            byte[] payload;
            Assert.True(PacketFrame.ReadRequest(peer, out category, out code, out payload));
            Assert.Equal((short)1, code);
            Assert.True(PacketFrame.ReadRequest(peer, out category, out code, out payload));
            Assert.Equal((short)2, code);
            Assert.True(mSocket.IsConnected);

            // Closing the peer's end must move the socket to DISCONNECT and clear the pending
            // request code.
            peer.Socket.Close();
            G.RunUntil(() => mSocket.Stage == SStage.DISCONNECT, "the disconnect after the peer closed");
            Assert.False(mSocket.IsConnected);
            Assert.Equal((short)0, mSocket.SentProtocolCode);
        }

        [Fact]
        public void Socket_RefusedConnectFails()
        {
            // The endpoint is read before Stop, so it names a port on which nothing listens any
            // more and the connect is refused.
            IPEndPoint closed = PeerEnd;
            mPeer.Stop();
            mSocket.Connect(closed, new Raw { Category = ProtocolCategory.System, Code = 1 });
            G.RunUntil(() => mSocket.Stage == SStage.FAILED, "the failed connect");
            Assert.False(mSocket.IsConnected);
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
                // The protocol's own handler always runs first. 930000001 and 939999999 bring the
                // default warning, 949999999 the error, and 950000000 neither; the Chat handler
                // for 31112 is expected in no entry.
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
