using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class Notification
    {
        public enum NType
        {
            BottingReward,
            Bottings,
            COK,
            COMPOUND_BOTTING,
            Chapter,
            ChapterBot,
            Compound,
            CrusadeBotting,
            Dungeons,
            EndlessTower,
            HeroQualityUp,
            KITCHEN,
            Kitchen,
            LOCALCHAPTERNOTIFICATIONTYPE,
            MakingMeat,
            NT_Compound,
            N_EXPEDITION,
            ProtoHero,
            Quiz,
            Research,
            UP_HERO,
            UpgradeHero,
        }

        public long AlarmTime;
        public int Idx;
        public string Message;
        public NType Type;
    }
}
