/*
 * Declares an empty BaseUIView subclass that adds no members of its own.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_FBFriend_Logic : BaseUIView
{
 
}
