using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class CrusadeTask
    {
        /// <summary>Reads the CrusadeTask table.</summary>
        public static class CrusadeTaskFetcher
        {
            /// <summary>Copies of the crusade tasks of a building level.</summary>
            public static List<CrusadeTask> GetCrusadeTaskByLevel(int level)
            {
                return ConfigDatabase.Instance.GetList<CrusadeTask>().FindAll(t => t.Level == level).ConvertAll(t => (CrusadeTask)t.MemberwiseClone());
            }
        }
        public enum Difficulty
        {
            ADVENTANCE,
            EASY,
            NORMAL,
        }
        public enum Type
        {
            REGULAR,
        }

        public long[] AiJoinTime;
        public int Level;
        public Hero.Profession[] Professions;
        public Difficulty _Difficulty;
        public Type _Type;
        public long BotTime;
        public int HeroId;
        public string Name;
        public int[] Parameter;
        public int Probability;
        public long RecruitTime;
        public string ResName;
        public int[] UIRewards;
    }
}
