/*
 * Declares a plain class, not a component, with no members.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class LurKerTrap {
}
