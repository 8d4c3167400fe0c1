// Stand-in for the namespace NGUIExtension of the game's NGUI add-ons. The game's files only
// import it (UI_VIPView.cs, UI_WarningView.cs) and call nothing in it, so it holds one empty
// marker class.
namespace NGUIExtension
{
    public static class NGUIExtensionMarker
    {
    }
}
