using System.IO;
using ElvaZoEngine.Net;

namespace WelbeDex.Classes.Net.Protocol
{
    /// <summary>
    /// A game message. One class serves a request and its reply: the client sets the request
    /// fields and sends it, the server reads it, fills the reply fields (S_*) and writes the same
    /// class back under the same category and code, and the client's handler reads it. Pushes use
    /// the same form. The payload is every instance field declared below SendPacket, in
    /// declaration order (PacketCodec).
    /// </summary>
    public abstract class SendPacket : IPacket
    {
        private readonly ProtocolCategory mCategory;
        private readonly short mCode;

        protected SendPacket(ProtocolCategory category, short code)
        {
            mCategory = category;
            mCode = code;
        }

        public ProtocolCategory Category
        {
            get { return mCategory; }
        }

        public short Code
        {
            get { return mCode; }
        }

        public void Write(BinaryWriter writer)
        {
            PacketCodec.Write(writer, this, typeof(SendPacket));
        }

        public void Read(BinaryReader reader)
        {
            PacketCodec.Read(reader, this, typeof(SendPacket));
        }
    }
}
