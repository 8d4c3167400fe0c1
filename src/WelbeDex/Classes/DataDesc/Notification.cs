using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class Notification
    {
        /// <summary>
        /// Kinds of timed task that remind the player when done. The game keeps one queue a kind
        /// (kitchen, chapter, endless tower, hero upgrade, crusade, quiz: BottingManager) and the
        /// screens name the same queue by other names, so those share its value. AppLaucher sends
        /// the last alarm of every kind from Research to COK, so the queued kinds lie between them.
        /// </summary>
        public enum NType
        {
            Research = 0,
            Kitchen = 1,
            KITCHEN = Kitchen,
            Compound = Kitchen,
            NT_Compound = Kitchen,
            COMPOUND_BOTTING = Kitchen,
            MakingMeat = Kitchen,
            Bottings = Kitchen,
            Chapter = 2,
            ChapterBot = Chapter,
            LOCALCHAPTERNOTIFICATIONTYPE = Chapter,
            BottingReward = Chapter,
            Dungeons = Chapter,
            EndlessTower = 3,
            UpgradeHero = 4,
            UP_HERO = UpgradeHero,
            HeroQualityUp = UpgradeHero,
            ProtoHero = 5,
            CrusadeBotting = ProtoHero,
            N_EXPEDITION = ProtoHero,
            Quiz = 6,
            COK = 7,
            /// <summary>The vigor-full reminder (VigorNotification), sent on its own.</summary>
            Vigor = 8,
        }

        public long AlarmTime;
        public int Idx;
        public string Message;
        public NType Type;
    }
}
