using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.Net.Protocol;

namespace ElvaZoEngine.Net
{
    /// <summary>
    /// Stage of the game connection: CONNECT before any connect, CONNECTING while the connect
    /// runs, READY once connected, FAILED when the connect failed, DISCONNECT when the
    /// connection was closed.
    /// </summary>
    public enum SStage
    {
        CONNECT,
        CONNECTING,
        READY,
        FAILED,
        DISCONNECT,
    }

    /// <summary>
    /// TCP connection to the game server. Connect and receive run off the main thread; their
    /// results (connect outcome, arrived frames, a closed connection) are handed over in Update,
    /// where each arrived frame is passed to the handler registered for its category and code.
    /// The framing is PacketFrame's.
    /// </summary>
    public class SSocket : MonoBehaviour
    {
        protected IChannelHandler mIChannelHandler;

        private SStage mStage = SStage.CONNECT;
        private Socket mSocket;
        private string mIp = string.Empty;
        private bool mAlive;

        private readonly Dictionary<int, ServPacketHander> mHandlerDic = new Dictionary<int, ServPacketHander>();
        // Packets handed to Connect or Send while no connection is open; sent once it is.
        private readonly List<IPacket> mWaitingPackets = new List<IPacket>();
        // Keys and codes of the sent requests whose reply has not arrived, oldest first.
        private readonly List<int> mSentKeys = new List<int>();
        private readonly List<short> mSentCodes = new List<short>();

        // Filled by the network threads, emptied in Update.
        private readonly object mLock = new object();
        private readonly Queue<byte[]> mArrivedFrames = new Queue<byte[]>();
        private bool mConnectDone;
        private bool mConnectOK;
        private string mConnectError;
        private bool mClosedByRemote;
        private string mCloseReason;

        #region API unity_methods
        protected void Awake()
        {
            Init();
        }

        protected virtual void Init()
        {
        }

        protected virtual void Update()
        {
            bool connectDone, connectOK, closed;
            string connectError, closeReason;
            byte[][] frames;
            lock (mLock)
            {
                connectDone = mConnectDone;
                connectOK = mConnectOK;
                connectError = mConnectError;
                mConnectDone = false;
                closed = mClosedByRemote;
                closeReason = mCloseReason;
                mClosedByRemote = false;
                frames = mArrivedFrames.Count > 0 ? mArrivedFrames.ToArray() : null;
                mArrivedFrames.Clear();
            }

            if (connectDone)
            {
                if (connectOK)
                {
                    mAlive = true;
                    mStage = SStage.READY;
                    TLog.Trace("connected", "ip:{0}", mIp);
                    FlushWaitingPackets();
                }
                else
                {
                    TLog.Warning("connect failed", "ip:{0},error:{1}", mIp, connectError);
                    CloseSocket();
                    OnConnectFailed();
                }
            }

            if (frames != null)
            {
                for (int i = 0; i < frames.Length; i++)
                {
                    DispatchFrame(frames[i]);
                }
            }

            if (closed && mStage == SStage.READY)
            {
                TLog.Warning("connection closed", "ip:{0},reason:{1}", mIp, closeReason);
                CloseSocket();
                mStage = SStage.DISCONNECT;
            }
        }

        protected virtual void OnDestroy()
        {
            Dispose();
        }
        #endregion

        #region API methods
        /// <summary>
        /// Opens a new connection to ipe (closing any open one); first is sent as soon as it is
        /// open. While a connect is already running, first is only queued behind it. Packets that
        /// were never sent (a failed connect) stay queued for the next connect.
        /// </summary>
        public void Connect(IPEndPoint ipe, IPacket first)
        {
            if (mStage == SStage.CONNECTING && mSocket != null)
            {
                if (first != null)
                    mWaitingPackets.Add(first);
                return;
            }

            CloseSocket();
            if (first != null)
                mWaitingPackets.Add(first);

            mIp = ipe.Address.ToString();
            mStage = SStage.CONNECTING;
            Socket socket;
            try
            {
                socket = new Socket(ipe.AddressFamily, SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                socket.NoDelay = true;
            }
            catch (Exception e)
            {
                TLog.Error("create socket failed", "ip:{0},error:{1}", mIp, e.Message);
                OnConnectFailed();
                return;
            }
            mSocket = socket;
            socket.ConnectAsync(ipe).ContinueWith(t => OnConnectCompleted(socket, t));
        }

        /// <summary>
        /// Sends the packet on the open connection and keeps it as awaiting its reply; without
        /// an open connection the packet waits for the next one.
        /// </summary>
        public void Send(IPacket packet)
        {
            if (packet == null)
                return;
            if (!IsConnected)
            {
                mWaitingPackets.Add(packet);
                return;
            }
            SendPacket(packet);
        }

        /// <summary>
        /// Closes the connection; unsent packets and awaited replies are dropped.
        /// </summary>
        public void Disconnect()
        {
            CloseSocket();
            mWaitingPackets.Clear();
            mStage = SStage.DISCONNECT;
        }

        /// <summary>
        /// Marks the connect as failed (unresolved host, refused or unreachable server).
        /// </summary>
        public void OnConnectFailed()
        {
            mStage = SStage.FAILED;
        }

        /// <summary>
        /// A null handler removes the one registered for the category and code; otherwise it
        /// replaces it.
        /// </summary>
        public void RegisterProtocolHandler(ProtocolCategory category, short code, ServPacketHander handler)
        {
            int key = Key((short)category, code);
            if (handler == null)
            {
                mHandlerDic.Remove(key);
                return;
            }
            mHandlerDic[key] = handler;
        }

        public void UnRegisterProtocolHandler(ProtocolCategory category, short code)
        {
            mHandlerDic.Remove(Key((short)category, code));
        }

        /// <summary>
        /// Closes the connection and forgets the handlers.
        /// </summary>
        public void Dispose()
        {
            CloseSocket();
            mWaitingPackets.Clear();
            mHandlerDic.Clear();
        }
        #endregion

        #region API virtual_methods
        /// <summary>
        /// First check of an arrived frame's status; false keeps its handler from running.
        /// </summary>
        protected virtual bool StatusMessageDecode(int mStatus)
        {
            return mStatus == PacketFrame.STATUS_OK;
        }

        /// <summary>
        /// Called after an arrived frame went to its handler.
        /// </summary>
        protected virtual void OnMessageArrived(ServPacketHander hander, BinaryReader ios)
        {
        }
        #endregion

        #region inner_methods
        private static int Key(short category, short code)
        {
            return (category << 16) | (ushort)code;
        }

        private void FlushWaitingPackets()
        {
            IPacket[] waiting = mWaitingPackets.ToArray();
            mWaitingPackets.Clear();
            for (int i = 0; i < waiting.Length; i++)
            {
                if (!IsConnected)
                {
                    mWaitingPackets.Add(waiting[i]);
                    continue;
                }
                SendPacket(waiting[i]);
            }
        }

        private void SendPacket(IPacket packet)
        {
            byte[] frame;
            try
            {
                frame = PacketFrame.EncodeRequest(packet);
            }
            catch (Exception e)
            {
                TLog.Error("encode packet failed", "packet:{0},error:{1}", packet.GetType().Name, e);
                return;
            }

            try
            {
                int sent = 0;
                while (sent < frame.Length)
                {
                    sent += mSocket.Send(frame, sent, frame.Length - sent, SocketFlags.None);
                }
            }
            catch (Exception e)
            {
                TLog.Warning("send failed", "ip:{0},error:{1}", mIp, e.Message);
                CloseSocket();
                mStage = SStage.DISCONNECT;
                return;
            }

            mSentKeys.Add(Key((short)packet.Category, packet.Code));
            mSentCodes.Add(packet.Code);
        }

        private void DispatchFrame(byte[] frame)
        {
            short category, code;
            int status;
            byte[] payload;
            try
            {
                PacketFrame.DecodeReply(frame, 0, out category, out code, out status, out payload);
            }
            catch (IOException e)
            {
                TLog.Error("bad frame", "ip:{0},error:{1}", mIp, e.Message);
                return;
            }

            int key = Key(category, code);
            int sentIndex = mSentKeys.IndexOf(key);
            if (sentIndex >= 0)
            {
                mSentKeys.RemoveAt(sentIndex);
                mSentCodes.RemoveAt(sentIndex);
            }

            if (!StatusMessageDecode(status))
                return;
            if (mIChannelHandler != null && !mIChannelHandler.HandlerAgent((ProtocolCategory)category, code, status))
                return;

            ServPacketHander handler;
            if (!mHandlerDic.TryGetValue(key, out handler))
            {
                TLog.Trace("no handler", "category:{0},code:{1}", (ProtocolCategory)category, code);
                return;
            }

            using (MemoryStream ms = new MemoryStream(payload, false))
            {
                using (BinaryReader ios = new BinaryReader(ms))
                {
                    try
                    {
                        handler(ios);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    ms.Position = 0;
                    OnMessageArrived(handler, ios);
                }
            }
        }

        private void OnConnectCompleted(Socket socket, Task task)
        {
            bool ok;
            lock (mLock)
            {
                if (socket != mSocket)
                    return;
                ok = !task.IsFaulted && !task.IsCanceled && socket.Connected;
                mConnectDone = true;
                mConnectOK = ok;
                mConnectError = task.Exception != null ? task.Exception.GetBaseException().Message : null;
            }
            if (ok)
                Task.Run(() => ReceiveLoop(socket));
        }

        private void ReceiveLoop(Socket socket)
        {
            byte[] buffer = new byte[64 * 1024];
            int count = 0;
            string reason = "closed by server";
            try
            {
                while (true)
                {
                    if (count == buffer.Length)
                        Array.Resize(ref buffer, buffer.Length * 2);
                    int n = socket.Receive(buffer, count, buffer.Length - count, SocketFlags.None);
                    if (n <= 0)
                        break;
                    count += n;

                    int offset = 0;
                    int size;
                    while ((size = PacketFrame.FrameSize(buffer, offset, count - offset)) > 0)
                    {
                        byte[] frame = new byte[size];
                        Buffer.BlockCopy(buffer, offset, frame, 0, size);
                        offset += size;
                        lock (mLock)
                        {
                            if (socket != mSocket)
                                return;
                            mArrivedFrames.Enqueue(frame);
                        }
                    }
                    if (offset > 0)
                    {
                        Buffer.BlockCopy(buffer, offset, buffer, 0, count - offset);
                        count -= offset;
                    }
                }
            }
            catch (Exception e)
            {
                reason = e.Message;
            }

            lock (mLock)
            {
                if (socket != mSocket)
                    return;
                mClosedByRemote = true;
                mCloseReason = reason;
            }
        }

        private void CloseSocket()
        {
            Socket socket;
            lock (mLock)
            {
                socket = mSocket;
                mSocket = null;
                mConnectDone = false;
                mClosedByRemote = false;
                mArrivedFrames.Clear();
            }
            mAlive = false;
            mSentKeys.Clear();
            mSentCodes.Clear();
            if (socket == null)
                return;
            try
            {
                if (socket.Connected)
                    socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            socket.Close();
        }
        #endregion

        #region API fields_property
        public SStage Stage { get { return mStage; } }

        /// <summary>
        /// The connection is open and was not closed since.
        /// </summary>
        public bool IsConnected
        {
            get { return mStage == SStage.READY && mSocket != null && mSocket.Connected; }
        }

        /// <summary>
        /// The open connection has not been found closed by the server.
        /// </summary>
        public bool IsAlive
        {
            get
            {
                if (!mAlive || mSocket == null)
                    return false;
                lock (mLock)
                {
                    return !mClosedByRemote;
                }
            }
        }

        /// <summary>
        /// Address of the server last connected to.
        /// </summary>
        public string Ip { get { return mIp; } }

        /// <summary>
        /// Code of the newest request still awaiting its reply; 0 when none is.
        /// </summary>
        public short SentProtocolCode
        {
            get { return mSentCodes.Count > 0 ? mSentCodes[mSentCodes.Count - 1] : (short)0; }
        }
        #endregion
    }
}
