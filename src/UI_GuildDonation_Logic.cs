/*
 * Declares the empty view class for the guild donation window.
 */
using Role;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Guilds;

public class UI_GuildDonation_Logic : BaseUIView
{
}
