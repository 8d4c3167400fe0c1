// Stand-in for DOTween (Daniele Giardini's tween engine, namespace DG.Tweening). The game's files
// only import the namespace DG (NewGuideBridge.cs) and call nothing in it, so the engine's main
// class is here with no members.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
