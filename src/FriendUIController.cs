using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Protocol;

/// <summary>
/// Empty component with no members.
/// </summary>
public class FriendUIController : MonoBehaviour
{
}
