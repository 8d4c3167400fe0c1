using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.Guide;

/// <summary>
/// App for the goblin hunt activity; it adds no members.
/// </summary>
public class GoblinHunterApp : MultiActivityApp {
}
