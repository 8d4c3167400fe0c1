using System.IO;

// Global, as their callers (GuildController, HeroTrainingUIController,
// GVGStrongPointEventBehaviour) name them without importing ElvaZoEngine.Net.

/// <summary>
/// Handler of one server frame; reads the frame's payload.
/// </summary>
public delegate void ServPacketHander(BinaryReader ios);

/// <summary>
/// Handler of a status code that a server frame carried instead of success.
/// </summary>
public delegate void StatusDecoder(int statusCode);
