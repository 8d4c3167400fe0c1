/*
 * Declares a MonoBehaviour component with no members of its own.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class Goblin : MonoBehaviour {
}
