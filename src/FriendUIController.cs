/*
 * Declares a MonoBehaviour component with no fields, methods or behaviour.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Protocol;
using WelbeDex.Sound;

public class FriendUIController : MonoBehaviour
{
}
