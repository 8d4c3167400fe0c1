using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Chapters
    {
        /// <summary>Reads the Chapters table.</summary>
        public static class ChaptersFetcher
        {
            public static Chapters GetChaptersCopy(int idx)
            {
                Chapters row = ConfigDatabase.Instance.Get<Chapters>(idx);
                return row == null ? null : (Chapters)row.MemberwiseClone();
            }

            /// <summary>The chapters that can be botted.</summary>
            public static List<Chapters> GetBotChapters()
            {
                return ConfigDatabase.Instance.GetList<Chapters>().FindAll(c => c.IsBotting);
            }

            /// <summary>The chapters of a section, in table order.</summary>
            public static List<Chapters> GetChaptersBySection(int sectionIdx)
            {
                return ConfigDatabase.Instance.GetList<Chapters>().FindAll(c => c.SectionIdx == sectionIdx);
            }

            /// <summary>The levels of the challenge pid, in table order.</summary>
            public static List<Chapters> GetChaptersByPid(int pid)
            {
                return ConfigDatabase.Instance.GetList<Chapters>().FindAll(c => c.ChallengePid == pid);
            }
        }
        public enum ChaptersType
        {
            BossBattle,
            BossChapter,
            Calendar,
            Element,
            Flower,
            FriendlyFight,
            Normal,
            PVP,
            Treasure,
            coloseum_team,
        }

        public int[,] BattleHero;
        public int BottingCostVigor;
        public int BottingFightPoint;
        public int BottingHeroCount;
        public int BottingTime;
        public int ChallengePid;
        public long[] ChangeTimeCost;
        public DescObject.Quality ChapterQuality;
        public string Describtion;
        public Hero.Profession[] DoubleDropHeroIdx;
        public int[] DungeonsIdx;
        public int FixLevel;
        public int[] ForceHero;
        public int FrontIdxIdx;
        public int HeroCount;
        public int Idx;
        public bool IsBotting;
        public int[,] LockHero;
        public string Name;
        public int OnEnterDialogIdx;
        public int OnFinishDialogIdx;
        public int[] RewardsIdx;
        public int SectionChestIdx;
        public string SectionDescription;
        public int SectionIdx;
        public string SectionName;
        public int[] SpecialHaloList;
        public ChaptersType Type;
        public int[] UIChestIdx;
        public string[] UIResNames;
        public int[,] UiDropIdx;
        public string UiLevel;
        public int Vigor;
    }
}
