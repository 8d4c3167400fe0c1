using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

namespace WelbeDex.Classes.DataDesc.Guilds
{
    public class GuildMember
    {
        /// <summary>
        /// A member's post, the server's role code: 0 member, 1 vice chairman, 2 leader
        /// (GuildController.S2C_SetGuildAdmin). The screens name each post several ways.
        /// </summary>
        public enum GuildMemberType
        {
            Member = 0,
            MEMBER = Member,
            Normal = Member,
            ViceChairman = 1,
            FuTuanZhang = ViceChairman,
            Officer = ViceChairman,
            Leader = 2,
            Chairman = Leader,
            TuanZhang = Leader,
        }

        public int Glory;
        public int IconIdx;
        public int Idx;
        public long LastLoginTime;
        public int Level;
        public string Name;
        public GuildMemberType Type;
        /// <summary>The member's defence team, as the guild war shows an enemy.</summary>
        public Hero[] HeroPresetQueue;
    }
}
