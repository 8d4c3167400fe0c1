using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Guilds
{
    public class Guild
    {
        public int BannerIdx;
        public int Glory;
        public int Idx;
        public int Level;
        public int MemberAmount;
        public List<GuildMember> MemberList;
        public string Name;
        public string Notice;
        public int ViceChairmanAmount;

        public GuildMember GetLeader()
        {
            // TODO sigs: 
        }

        public void SetLeader(int p0)
        {
            // TODO sigs: ?MyGuild.MemberList[idx]
        }
    }
}
