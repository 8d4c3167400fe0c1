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
        public ArrayList<GuildMember> MemberList;
        public string Name;
        public string Notice;
        public int ViceChairmanAmount;

        /// <summary>
        /// The member who leads the guild, kept with the guild: its member list may not hold it
        /// (EnterGuild's guild comes without members, which the lobby then asks for by pages).
        /// </summary>
        private GuildMember mLeader;

        /// <summary>The member who leads the guild, or null.</summary>
        public GuildMember GetLeader()
        {
            return mLeader;
        }

        /// <summary>
        /// Makes member the leader; the former leader in the member list becomes a vice chairman
        /// (found by its post, as the caller may have given member the leader's post already).
        /// </summary>
        public void SetLeader(GuildMember member)
        {
            if (MemberList != null)
            {
                foreach (GuildMember old in MemberList)
                {
                    if (old != member && old.Type == GuildMember.GuildMemberType.Leader) old.Type = GuildMember.GuildMemberType.ViceChairman;
                }
            }
            member.Type = GuildMember.GuildMemberType.Leader;
            mLeader = member;
        }
    }
}
