using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Activity
    {
        /// <summary>Reads the Activity table.</summary>
        public static class ActivityFetcher
        {
            /// <summary>The activities of one type, in table order.</summary>
            public static List<Activity> GetActivitysByType(ActivityType type)
            {
                return ConfigDatabase.Instance.GetList<Activity>().FindAll(a => a.Type == type);
            }
        }
        public enum ActivityType
        {
            AT_Add_Period,
            AT_Per_Period,
            Facebook,
            DailyCheckIn,
            FBshare,
        }

        public int ChestIdx;
        public string Icon;
        public string Name;
        public int Step;
        public ActivityType Type;
    }
}
