using System;
using UnityEngine;

namespace WelbeDex.Classes.DataDesc
{
    /// <summary>
    /// A player in a co-op dungeon, as the server sends it in the enter, area-info and refresh
    /// packets.
    /// </summary>
    public class MultiDungeonsMSG
    {
        public enum PlayerStatus
        {
            NORMAL_JOIN,
            NORMAL_QUIT,
            RECONNECT,
            FORCE_JOIN,
        }

        public int Idx;
        public string Name;
        public int HeroIdx;
        public Vector3 Position;
        public PlayerStatus Status;
    }
}
