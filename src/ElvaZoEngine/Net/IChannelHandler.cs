using WelbeDex.Classes.Net.Protocol;

namespace ElvaZoEngine.Net
{
    /// <summary>
    /// Receives the status of each arrived frame before its packet handler runs; a false return
    /// keeps the packet handler from being called.
    /// </summary>
    public interface IChannelHandler
    {
        bool HandlerAgent(ProtocolCategory category, short protocol, int statusCode);
    }
}
