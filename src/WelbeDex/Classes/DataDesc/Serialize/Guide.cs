using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Guide
    {
        public static class GuideFetcher
        {
            public static object GetAllGuide()
            {
            }
            public static object GetGuideCopy()
            {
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
        public int TType; // GUESS
        public string TriggerObj;
    }
}
