/*
 * Declares GoblinHunterApp as a MultiActivityApp subclass that adds no members or overrides of its
 * own.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Level;
using WelbeDex.Classes.DataDesc.Serialize.World;
using WelbeDex.Classes.DataDesc.Serialize6;
using static WelbeDex.Classes.DataDesc.Serialize.Guide;

public class GoblinHunterApp : MultiActivityApp {
}
