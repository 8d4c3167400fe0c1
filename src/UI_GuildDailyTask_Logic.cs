/*
 * Declares the empty view class for the guild daily task window.
 */
using Role;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Guilds;

public class UI_GuildDailyTask_Logic : BaseUIView
{
}
