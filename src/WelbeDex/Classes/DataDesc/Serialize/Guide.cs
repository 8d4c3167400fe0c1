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
        public enum TriggerType
        {
            EnterApp,
            FirstHeirloom,
            TTYPE_ENTER_MULTIDUNGEONS,
            TTYPE_MULTIDUNGEONS_BEGINGEVENT,
            TriggerComplete_0,
            TriggerComplete_2,
            TriggerComplete_3,
            TriggerComplete_4,
            TriggerOpen_1,
            TRIGGER_OPENUI,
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
