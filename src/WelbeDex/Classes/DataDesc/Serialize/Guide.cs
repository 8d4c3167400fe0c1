using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Guide
    {
        /// <summary>Reads the Guide table.</summary>
        public static class GuideFetcher
        {
            public static Guide GetGuideCopy(int idx)
            {
                Guide row = ConfigDatabase.Instance.Get<Guide>(idx);
                return row == null ? null : (Guide)row.MemberwiseClone();
            }

            public static List<Guide> GetAllGuide()
            {
                return new List<Guide>(ConfigDatabase.Instance.GetList<Guide>());
            }
        }
        /// <summary>
        /// The five trigger kinds that NewGuideBridge.SetCurGuide tells apart, each numbered by
        /// its name's suffix. The callers' names are the same kinds: a window opened or closed
        /// matches guides by window name (TriggerComplete_0), the first heirloom by its idx as
        /// the free-lock guide does (TriggerOpen_1), entering the world map by the chapter
        /// progress with no coefficient (TriggerComplete_2), entering a multi dungeon by the
        /// dungeon idx (TriggerComplete_3), and a dungeon event, closed again by its idx through
        /// OnCloseFunction, by the event idx (TriggerComplete_4).
        /// </summary>
        public enum TriggerType
        {
            TriggerComplete_0 = 0,
            TriggerOpen_1 = 1,
            TriggerComplete_2 = 2,
            TriggerComplete_3 = 3,
            TriggerComplete_4 = 4,
            // Other names of the same kinds.
            TRIGGER_OPENUI = TriggerComplete_0,
            FirstHeirloom = TriggerOpen_1,
            EnterApp = TriggerComplete_2,
            TTYPE_ENTER_MULTIDUNGEONS = TriggerComplete_3,
            TTYPE_MULTIDUNGEONS_BEGINGEVENT = TriggerComplete_4,
        }

        public int Coefficient;
        public int DelayTime;
        public string Dialogue;
        public int Duration;
        public int Gid;
        public int Idx;
        public bool IsForce;
        public bool IsSendToSever;
        public int NextIdx;
        public string Npc;
        public TriggerType TType;
        public string TriggerObj;
    }
}
