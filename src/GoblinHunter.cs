/*
 * Declares GoblinHunter as a MultiController subclass that adds no members of its own.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.World;
using WelbeDex.Classes.DataDesc.Serialize6;
using static WelbeDex.Classes.DataDesc.Serialize.Guide;

public class GoblinHunter : MultiController {
}
