// Stand-in for the game's gate server: accepts the client's TCP connection and answers its
// requests (see Program.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ElvaZoEngine.Net;
using WelbeDex.Classes.Net.Protocol;

namespace GameServer
{
    /// <summary>
    /// A request the server turns down: the client gets its frame back with this status instead
    /// of a payload, and shows the status's text.
    /// </summary>
    public class Refusal : Exception
    {
        public readonly int Status;

        public Refusal(int status, string reason) : base(reason)
        {
            Status = status;
        }
    }

    /// <summary>
    /// Listens on 127.0.0.1 and runs one Session per connection, each on its own thread.
    /// </summary>
    public class GateServer
    {
        private readonly int mPort;
        private readonly PlayerState mState;
        private readonly List<Session> mSessions = new List<Session>();
        private TcpListener mListener;

        public GateServer(int port, PlayerState state)
        {
            mPort = port;
            mState = state;
        }

        public void Start()
        {
            mListener = new TcpListener(IPAddress.Loopback, mPort);
            mListener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "gate" }.Start();
        }

        public void Stop()
        {
            mListener.Stop();
        }

        /// <summary>
        /// Cuts every open client connection, as a server restart or a network fault would; the
        /// listener stays open, so the client can connect again.
        /// </summary>
        public void DropConnections()
        {
            Session[] open;
            lock (mSessions)
            {
                open = mSessions.ToArray();
            }
            foreach (Session session in open)
            {
                session.Close();
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = mListener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    // Stopped before this loop got to accept ("Not listening").
                    return;
                }
                client.NoDelay = true;
                Session session = new Session(client, mState);
                lock (mSessions)
                {
                    mSessions.Add(session);
                }
                new Thread(() =>
                {
                    session.Run();
                    lock (mSessions)
                    {
                        mSessions.Remove(session);
                    }
                }) { IsBackground = true, Name = "session" }.Start();
            }
        }
    }

    /// <summary>
    /// One client connection: reads request frames, decodes each into the packet class of its
    /// (category, code), runs the handler of that class under the player state's lock, then
    /// writes the pushes the handler queued and the reply frame, which carries the request's own
    /// category and code (the request packet with its reply fields filled, or the packet the
    /// handler returned; a status instead of a payload when the handler refused). Pushes queued
    /// with PushAfter follow the reply.
    /// </summary>
    public class Session
    {
        private static readonly Dictionary<int, Type> mPacketTypes = new Dictionary<int, Type>();
        private static readonly Dictionary<Type, MethodInfo> mHandlers = new Dictionary<Type, MethodInfo>();

        private readonly TcpClient mClient;
        private readonly NetworkStream mStream;
        private readonly PlayerState mState;
        private readonly List<SendPacket> mBefore = new List<SendPacket>();
        private readonly List<SendPacket> mAfter = new List<SendPacket>();

        static Session()
        {
            // Every packet class of the client's protocol, by the key it is sent under.
            foreach (Type type in typeof(SendPacket).Assembly.GetTypes())
            {
                if (type.IsSubclassOf(typeof(SendPacket)) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    SendPacket packet = (SendPacket)Activator.CreateInstance(type);
                    int key = Key(packet.Category, packet.Code);
                    if (mPacketTypes.ContainsKey(key))
                    {
                        Console.Error.WriteLine("GameServer: {0} and {1} share ({2}, {3})", mPacketTypes[key].Name, type.Name, (short)packet.Category, packet.Code);
                    }
                    mPacketTypes[key] = type;
                }
            }
            // Every handler: a static method of Handlers taking (Session, the packet class).
            foreach (MethodInfo method in typeof(Handlers).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] args = method.GetParameters();
                if (args.Length == 2 && args[0].ParameterType == typeof(Session) && args[1].ParameterType.IsSubclassOf(typeof(SendPacket)))
                {
                    mHandlers.Add(args[1].ParameterType, method);
                }
            }
        }

        public Session(TcpClient client, PlayerState state)
        {
            mClient = client;
            mStream = client.GetStream();
            mState = state;
        }

        /// <summary>The player state, which handlers read and change.</summary>
        public PlayerState State
        {
            get { return mState; }
        }

        /// <summary>True once the connection's first VerifyToken or sign-in has named the player.</summary>
        public bool SignedIn;

        /// <summary>The co-op dungeon the player is in on this connection, if any.</summary>
        public DungeonRun Dungeon;

        private static int Key(ProtocolCategory category, short code)
        {
            return ((int)(ushort)category << 16) | (ushort)code;
        }

        /// <summary>Queues a push to go out before the reply.</summary>
        public void Push(SendPacket packet)
        {
            mBefore.Add(packet);
        }

        /// <summary>Queues a push to go out after the reply.</summary>
        public void PushAfter(SendPacket packet)
        {
            mAfter.Add(packet);
        }

        /// <summary>Closes the connection; Run then ends.</summary>
        public void Close()
        {
            mClient.Close();
        }

        public void Run()
        {
            Console.WriteLine("GameServer: client connected from {0}", mClient.Client.RemoteEndPoint);
            try
            {
                short category, code;
                byte[] payload;
                while (PacketFrame.ReadRequest(mStream, out category, out code, out payload))
                {
                    Answer((ProtocolCategory)category, code, payload);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                mClient.Close();
                Console.WriteLine("GameServer: client gone");
            }
        }

        private void Answer(ProtocolCategory category, short code, byte[] payload)
        {
            mBefore.Clear();
            mAfter.Clear();

            int status = PacketFrame.STATUS_OK;
            SendPacket reply = null;
            Type type;
            MethodInfo handler;
            if (!mPacketTypes.TryGetValue(Key(category, code), out type) || !mHandlers.TryGetValue(type, out handler))
            {
                status = WelbeDex.Classes.Utils.LocalizeUtils.Common_Error_QingQiuFuWuQiShiBai;
                Console.WriteLine("GameServer: no handler for ({0}, {1})", (short)category, code);
            }
            else
            {
                try
                {
                    SendPacket request = (SendPacket)Activator.CreateInstance(type);
                    using (BinaryReader reader = new BinaryReader(new MemoryStream(payload ?? new byte[0])))
                    {
                        request.Read(reader);
                    }
                    lock (mState)
                    {
                        object result = handler.Invoke(null, new object[] { this, request });
                        reply = result as SendPacket ?? request;
                    }
                }
                catch (TargetInvocationException e) when (e.InnerException is Refusal)
                {
                    // What the handler changed before it refused still goes out, so the
                    // client's copy of the player stays the server's.
                    Refusal refusal = (Refusal)e.InnerException;
                    status = refusal.Status;
                    Console.WriteLine("GameServer: {0} refused: {1}", type.Name, refusal.Message);
                }
                catch (Exception e)
                {
                    // A fault of the server's own (or a request it cannot read): the client is
                    // told the request failed, and the session goes on.
                    Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    status = WelbeDex.Classes.Utils.LocalizeUtils.Common_Error_QingQiuFuWuQiShiBai;
                    reply = null;
                    Console.WriteLine("GameServer: {0} failed: {1}", type.Name, cause);
                }
                Console.WriteLine("GameServer: {0} -> {1}", type.Name, status == PacketFrame.STATUS_OK ? "ok" : status.ToString());
            }

            foreach (SendPacket push in mBefore)
            {
                Write(push.Category, push.Code, PacketFrame.STATUS_OK, push);
            }
            Write(category, code, status, reply);
            foreach (SendPacket push in mAfter)
            {
                Write(push.Category, push.Code, PacketFrame.STATUS_OK, push);
            }
            mStream.Flush();
        }

        private void Write(ProtocolCategory category, short code, int status, SendPacket payload)
        {
            byte[] frame = PacketFrame.EncodeReply((short)category, code, status, payload == null ? null : new Action<BinaryWriter>(payload.Write));
            mStream.Write(frame, 0, frame.Length);
        }
    }
}
