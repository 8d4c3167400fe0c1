using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class EventTip
    {
        /// <summary>Reads the EventTip table.</summary>
        public static class EventTipFetcher
        {
            public static EventTip GetEventTipCopy(int idx)
            {
                EventTip row = ConfigDatabase.Instance.Get<EventTip>(idx);
                return row == null ? null : (EventTip)row.MemberwiseClone();
            }
        }

        /// <summary>Key of the row in the EventTip table.</summary>
        public int Idx;
        public string ArticuloMortisDialogue;
        public string AttackBeforeDialogue;
        public string BattleStartDialogue;
        public string BossEventTip;
        public string CardEventTip;
        public string ChestEventTip;
        public string ChestMonsterEventTip;
        public string ChooseEventTip;
        public string DeathBeforeDialogue;
        public string FrozenTrapEventTip;
        public string GoldEventTip;
        public string HeirloomEventTip;
        public string HitDamageDialogue;
        public string LurKerTrapEventTip;
        public string MonsterEventTip;
        public string ShootBatEventTip;
        public string SkillBeforeDialogue;
        public string ToggleEventTip;
        public string TransmitPortalEventTip;
        public string UniqueSkillDialogue;
        public string VitTip;
        public string WarriorEventTip;
    }
}
