using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Activity
    {
        public static class ActivityFetcher
        {
            public static object GetActivitysByType()
            {
            }
        }
        public enum ActivityType
        {
            AT_Add_Period,
            AT_Per_Period,
            Facebook,
        }

        public int ChestIdx;
        public string Icon;
        public string Name;
        public int Step;
    }
}
