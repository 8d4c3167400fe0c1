using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Guilds
{
    public class GuildMember
    {
        public enum GuildMemberType
        {
            Member,
            ViceChairman,
            Leader,
            Chairman,
            FuTuanZhang,
            MEMBER,
            Normal,
            Officer,
            TuanZhang,
        }

        public int Glory;
        public int IconIdx;
        public int Idx;
        public long LastLoginTime;
        public int Level;
        public string Name;
        public GuildMemberType Type;
    }
}
