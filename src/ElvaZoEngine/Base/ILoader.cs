namespace ElvaZoEngine.Base
{
    /// <summary>
    /// A part of the local game data that the launcher loads before the game can start
    /// (localization, config tables, assets).
    /// </summary>
    public interface ILoader
    {
        /// <summary>
        /// Loads the data; true once it is loaded, false when it failed.
        /// </summary>
        bool Init();
    }
}
