using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class EventFoster
    {
        public enum EType
        {
            ADVENTURE,
            COOKER,
            CardEvent,
            FrozenTrap,
            JINJI,
            ShootBat,
            VipLevel,
            WARRIOR,
            WULI,
            ZHIXIN,
            // Other spellings of the same values.
            Warrior = WARRIOR,
        }
        /// <summary>Reads the foster tables (WarriorEventFoster, CardEventFoster, ShootBatEventFoster, IceEventFoster; the EventFoster table holds the other kinds' rows, each with its Type).</summary>
        public static class EventFosterFetcher
        {
            /// <summary>The foster row of the given kind and level, or null.</summary>
            public static EventFoster GetEventFosterByLevel(EType type, int level)
            {
                return GetList(type).Find(f => f.Level == level);
            }

            /// <summary>The foster row of the given kind for a chapter, or null.</summary>
            public static EventFoster GetEventFosterByChapterId(EType type, int chapterId)
            {
                return GetList(type).Find(f => f.ChapterIdx == chapterId);
            }

            private static List<EventFoster> GetList(EType type)
            {
                switch (type)
                {
                    case EType.WARRIOR:
                        return ConfigDatabase.Instance.GetList<WarriorEventFoster>().ConvertAll(f => (EventFoster)f);
                    case EType.CardEvent:
                        return ConfigDatabase.Instance.GetList<CardEventFoster>().ConvertAll(f => (EventFoster)f);
                    case EType.ShootBat:
                        return ConfigDatabase.Instance.GetList<ShootBatEventFoster>().ConvertAll(f => (EventFoster)f);
                    case EType.FrozenTrap:
                        return ConfigDatabase.Instance.GetList<IceEventFoster>().ConvertAll(f => (EventFoster)f);
                }
                return ConfigDatabase.Instance.GetList<EventFoster>().FindAll(f => f.Type == type);
            }
        }

        /// <summary>The kind of a row of the EventFoster table.</summary>
        public EType Type;
        public int NextExp;
        public int Level;
        public int ChapterIdx;
    }
}
