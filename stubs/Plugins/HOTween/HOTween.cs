// Stand-in for HOTween (Daniele Giardini's tween engine, namespace Holoville.HOTween). The game's
// files only import the namespace (UI_EndlessTower_FightPanel.cs) and call nothing in it, so the
// engine's main class is here with no members.
namespace Holoville.HOTween
{
    public static class HOTween
    {
    }
}
