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
            Warrior,
            ZHIXIN,
        }
        public static class EventFosterFetcher
        {
            public static object GetEventFosterByChapterId()
            {
            }
            public static object GetEventFosterByLevel()
            {
            }
        }

        public float NextExp;
    }
}
