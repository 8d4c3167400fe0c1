using System;
using System.Buffers.Binary;
using System.IO;

namespace ElvaZoEngine.Net
{
    /// <summary>
    /// The framing of the game connection, used by the client socket and by the server.
    /// Little-endian throughout.
    /// Request (client to server): Int32 length of the rest, Int16 category, Int16 code, payload.
    /// Reply or push (server to client): Int32 length of the rest, Int16 category, Int16 code,
    /// Int32 status, payload.
    /// </summary>
    public static class PacketFrame
    {
        public const int STATUS_OK = 1;
        public const int MAX_FRAME_LENGTH = 16 * 1024 * 1024;

        private const int REQUEST_HEAD = 4;
        private const int REPLY_HEAD = 8;

        public static byte[] EncodeRequest(IPacket packet)
        {
            using (MemoryStream payload = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(payload))
                {
                    packet.Write(writer);
                    writer.Flush();
                    return EncodeRequest((short)packet.Category, packet.Code, payload.ToArray());
                }
            }
        }

        public static byte[] EncodeRequest(short category, short code, byte[] payload)
        {
            int size = payload == null ? 0 : payload.Length;
            using (MemoryStream ms = new MemoryStream(4 + REQUEST_HEAD + size))
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    writer.Write(REQUEST_HEAD + size);
                    writer.Write(category);
                    writer.Write(code);
                    if (size > 0)
                        writer.Write(payload);
                    writer.Flush();
                    return ms.ToArray();
                }
            }
        }

        public static byte[] EncodeReply(short category, short code, int status, byte[] payload)
        {
            int size = payload == null ? 0 : payload.Length;
            using (MemoryStream ms = new MemoryStream(4 + REPLY_HEAD + size))
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    writer.Write(REPLY_HEAD + size);
                    writer.Write(category);
                    writer.Write(code);
                    writer.Write(status);
                    if (size > 0)
                        writer.Write(payload);
                    writer.Flush();
                    return ms.ToArray();
                }
            }
        }

        public static byte[] EncodeReply(short category, short code, int status, Action<BinaryWriter> writePayload)
        {
            byte[] payload = null;
            if (writePayload != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (BinaryWriter writer = new BinaryWriter(ms))
                    {
                        writePayload(writer);
                        writer.Flush();
                        payload = ms.ToArray();
                    }
                }
            }
            return EncodeReply(category, code, status, payload);
        }

        /// <summary>
        /// Reads one request from a blocking stream. False on a clean end of the stream before a
        /// frame starts; IOException on a frame cut short or of an invalid length.
        /// </summary>
        public static bool ReadRequest(Stream stream, out short category, out short code, out byte[] payload)
        {
            category = 0;
            code = 0;
            payload = null;
            byte[] body = ReadBody(stream, REQUEST_HEAD);
            if (body == null)
                return false;
            category = BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(body, 0, 2));
            code = BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(body, 2, 2));
            payload = Slice(body, REQUEST_HEAD, body.Length - REQUEST_HEAD);
            return true;
        }

        /// <summary>
        /// Reads one reply or push from a blocking stream; same end-of-stream rules as ReadRequest.
        /// </summary>
        public static bool ReadReply(Stream stream, out short category, out short code, out int status, out byte[] payload)
        {
            category = 0;
            code = 0;
            status = 0;
            payload = null;
            byte[] body = ReadBody(stream, REPLY_HEAD);
            if (body == null)
                return false;
            category = BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(body, 0, 2));
            code = BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(body, 2, 2));
            status = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(body, 4, 4));
            payload = Slice(body, REPLY_HEAD, body.Length - REPLY_HEAD);
            return true;
        }

        /// <summary>
        /// The whole size (length field included) of the frame that starts at offset, when all
        /// of it is within count bytes; 0 while more bytes are needed. Throws IOException on an
        /// invalid length.
        /// </summary>
        public static int FrameSize(byte[] buffer, int offset, int count)
        {
            if (count < 4)
                return 0;
            int length = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(buffer, offset, 4));
            if (length < REQUEST_HEAD || length > MAX_FRAME_LENGTH)
                throw new IOException("invalid frame length " + length);
            return count >= 4 + length ? 4 + length : 0;
        }

        public static void DecodeReply(byte[] frame, int offset, out short category, out short code, out int status, out byte[] payload)
        {
            int length = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(frame, offset, 4));
            if (length < REPLY_HEAD)
                throw new IOException("invalid reply length " + length);
            category = BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(frame, offset + 4, 2));
            code = BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(frame, offset + 6, 2));
            status = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(frame, offset + 8, 4));
            payload = Slice(frame, offset + 4 + REPLY_HEAD, length - REPLY_HEAD);
        }

        private static byte[] ReadBody(Stream stream, int head)
        {
            byte[] lengthBytes = new byte[4];
            int got = ReadFully(stream, lengthBytes, 0, 4);
            if (got == 0)
                return null;
            if (got < 4)
                throw new IOException("frame cut short");
            int length = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(lengthBytes, 0, 4));
            if (length < head || length > MAX_FRAME_LENGTH)
                throw new IOException("invalid frame length " + length);
            byte[] body = new byte[length];
            if (ReadFully(stream, body, 0, length) < length)
                throw new IOException("frame cut short");
            return body;
        }

        private static int ReadFully(Stream stream, byte[] buffer, int offset, int count)
        {
            int total = 0;
            while (total < count)
            {
                int n = stream.Read(buffer, offset + total, count - total);
                if (n <= 0)
                    break;
                total += n;
            }
            return total;
        }

        private static byte[] Slice(byte[] source, int offset, int count)
        {
            byte[] result = new byte[count];
            if (count > 0)
                Buffer.BlockCopy(source, offset, result, 0, count);
            return result;
        }
    }
}
