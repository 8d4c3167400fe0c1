using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class CrusadeTask
    {
        public static class CrusadeTaskFetcher
        {
            public static object GetCrusadeTaskByLevel()
            {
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
    }
}
