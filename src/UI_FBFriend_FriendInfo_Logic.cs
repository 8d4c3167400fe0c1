/*
 * Declares an empty MonoBehaviour with no fields, methods or behaviour.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_FBFriend_FriendInfo_Logic : MonoBehaviour
{

}
