using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class EventTip
    {
        public static class EventTipFetcher
        {
            public static object GetEventTipCopy()
            {
            }
        }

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
