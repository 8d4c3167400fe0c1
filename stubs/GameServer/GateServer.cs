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
using NetPacket = WelbeDex.Classes.Net.Protocol.NetPacket;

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
        private readonly PlayerStore mStore;
        private readonly List<Session> mSessions = new List<Session>();
        private TcpListener mListener;

        public GateServer(int port, PlayerStore store)
        {
            mPort = port;
            mStore = store;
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
                Session session = new Session(client, mStore);
                lock (mSessions)
                {
                    mSessions.Add(session);
                }
                new Thread(() =>
                {
                    session.Run();
                    lock (mStore)
                    {
                        session.SignIn(null);
                    }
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
    /// (category, code), runs the handler of that class under the store's lock and the lock of
    /// the player signed in on the connection (tests lock a player's state to read it), then
    /// writes the pushes the handler queued and the reply frame, which carries the request's own
    /// category and code (the request packet with its reply fields filled, or the packet the
    /// handler returned; a status instead of a payload when the handler refused). Pushes queued
    /// with PushAfter follow the reply; pushes to other players (PushTo) go to their connections.
    /// </summary>
    public class Session
    {
        private static readonly Dictionary<int, Type> mPacketTypes = new Dictionary<int, Type>();
        private static readonly Dictionary<Type, MethodInfo> mHandlers = new Dictionary<Type, MethodInfo>();

        /// <summary>
        /// The status a connection gets when its player signs in on another one (a 940xxxxxx
        /// code: the client shows its disconnect dialog and logs out, GUIBridge.DefaultErrorHandler).
        /// </summary>
        public const int KICKED = 940000002;

        private readonly TcpClient mClient;
        private readonly NetworkStream mStream;
        private readonly PlayerStore mStore;
        private PlayerState mState;
        private readonly List<SendPacket> mBefore = new List<SendPacket>();
        private readonly List<SendPacket> mAfter = new List<SendPacket>();
        private readonly List<KeyValuePair<Session, SendPacket>> mOthers = new List<KeyValuePair<Session, SendPacket>>();
        private readonly List<PlayerState> mLocked = new List<PlayerState>();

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

        public Session(TcpClient client, PlayerStore store)
        {
            mClient = client;
            mStream = client.GetStream();
            mStore = store;
        }

        /// <summary>The state of the player signed in on this connection, which handlers read and change.</summary>
        public PlayerState State
        {
            get
            {
                if (mState == null)
                {
                    throw PlayerState.Refuse("not signed in");
                }
                return mState;
            }
        }

        /// <summary>Every player of this server.</summary>
        public PlayerStore Store
        {
            get { return mStore; }
        }

        /// <summary>True once a VerifyToken or sign-in has signed a player in on this connection.</summary>
        public bool SignedIn
        {
            get { return mState != null; }
        }

        /// <summary>
        /// Signs the connection in as the player (null: signs it out). A connection the player was
        /// signed in on before is let go; kick tells its client so (a sign-in elsewhere took over).
        /// </summary>
        public void SignIn(PlayerState st, bool kick = false)
        {
            if (mState != null && mStore.SessionOf(mState) == this)
            {
                mStore.Bind(mState, null);
            }
            mState = st;
            if (st == null)
            {
                return;
            }
            Lock(st);
            st.LoginTime = PlayerState.Now;
            Session old = mStore.SessionOf(st);
            if (old != null && old != this)
            {
                old.mState = null;
                if (kick)
                {
                    mOthers.Add(new KeyValuePair<Session, SendPacket>(old, null));
                }
            }
            mStore.Bind(st, this);
        }

        /// <summary>
        /// Locks another player's state for the rest of the request, for a handler that changes it;
        /// returns it.
        /// </summary>
        public PlayerState Lock(PlayerState st)
        {
            if (st != null && !mLocked.Contains(st))
            {
                Monitor.Enter(st);
                mLocked.Add(st);
            }
            return st;
        }

        /// <summary>Queues a push to another player's client, if the player is signed in.</summary>
        public void PushTo(PlayerState st, SendPacket packet)
        {
            Session other = mStore.SessionOf(st);
            if (other != null && other != this)
            {
                mOthers.Add(new KeyValuePair<Session, SendPacket>(other, packet));
            }
            else if (other == this)
            {
                PushAfter(packet);
            }
        }

        /// <summary>The co-op dungeon the player is in on this connection, if any.</summary>
        public DungeonRun Dungeon;

        private static int Key(ProtocolCategory category, short code)
        {
            return ((ushort)category << 16) | (ushort)code;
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
            mOthers.Clear();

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
                    lock (mStore)
                    {
                        try
                        {
                            Lock(mState);
                            object result = handler.Invoke(null, new object[] { this, request });
                            reply = result as SendPacket ?? request;
                        }
                        finally
                        {
                            foreach (PlayerState locked in mLocked)
                            {
                                Monitor.Exit(locked);
                            }
                            mLocked.Clear();
                        }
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

            lock (mStream)
            {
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
            foreach (KeyValuePair<Session, SendPacket> push in mOthers)
            {
                push.Key.Deliver(push.Value);
            }
        }

        /// <summary>
        /// Writes a push from another player's request (null: the kick, a Logout frame with the
        /// KICKED status); a connection gone already is skipped.
        /// </summary>
        private void Deliver(SendPacket push)
        {
            try
            {
                lock (mStream)
                {
                    if (push == null)
                    {
                        Console.WriteLine("GameServer: a connection is kicked, its player signed in elsewhere");
                        NetPacket.Logout logout = new NetPacket.Logout();
                        Write(logout.Category, logout.Code, KICKED, null);
                    }
                    else
                    {
                        Write(push.Category, push.Code, PacketFrame.STATUS_OK, push);
                    }
                    mStream.Flush();
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Write(ProtocolCategory category, short code, int status, SendPacket payload)
        {
            byte[] frame = PacketFrame.EncodeReply((short)category, code, status, payload == null ? null : new Action<BinaryWriter>(payload.Write));
            mStream.Write(frame, 0, frame.Length);
        }
    }
}
