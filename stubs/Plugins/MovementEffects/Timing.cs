// Stand-in for More Effective Coroutines (Trinary Software, namespace MovementEffects). The game's
// files only import the namespace (PVPApp.cs, PVPBaseApp.cs, PVP2PVEApp.cs) and call nothing in
// it, so the library's coroutine runner is here with no members.
namespace MovementEffects
{
    public class Timing : UnityEngine.MonoBehaviour
    {
    }
}
