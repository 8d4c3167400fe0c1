using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Level;
using WelbeDex.Classes.DataDesc.Serialize.Guide;
using WelbeDex.Classes.DataDesc.Serialize.World;
using WelbeDex.Classes.DataDesc.Serialize6;

/// <summary>
/// App for the goblin hunt activity; it adds no members.
/// </summary>
public class GoblinHunterApp : MultiActivityApp {
}
