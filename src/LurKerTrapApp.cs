/*
 * Declares a MultiActivityApp subclass that adds no members of its own.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class LurKerTrapApp : MultiActivityApp {
}
