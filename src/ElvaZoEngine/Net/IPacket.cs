using System.IO;
using WelbeDex.Classes.Net.Protocol;

namespace ElvaZoEngine.Net
{
    /// <summary>
    /// A message sent to the game server: its category and code go into the frame header, and
    /// Write puts its payload after them (see PacketFrame).
    /// </summary>
    public interface IPacket
    {
        ProtocolCategory Category { get; }

        short Code { get; }

        /// <summary>
        /// Writes the payload only; the length, category and code are written by PacketFrame.
        /// </summary>
        void Write(BinaryWriter writer);
    }
}
