using UnityEngine;
using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class BaseEvent : DescObject
    {
        /// <summary>
        /// An event starts invisible (the value a loaded row holds) until its behaviour's Visible()
        /// shows it; shown and not yet triggered it is NOT_TRIGGER, the state the dungeon's trigger
        /// reply runs the event from (MultiDungeonsApp.S2C_MultiDungeonsTriggerEvent). Each
        /// behaviour's Visible() names that state its own way (Visible, unopen, Triggerable,
        /// STARTED, Opened, Over, Delay), and a cancelled event goes back to it (ShootBat: Over).
        /// </summary>
        public enum EState
        {
            invisible = 0,
            NOT_TRIGGER,
            CanTrigger,
            DOING,
            Completed,
            Activated,
            Active,
            Begin,
            Begining,
            DESTROIED,
            Effective,
            FREQUENCY,
            Ineffective,
            Invalid,
            Undoing,
            battling,
            // Other spellings of the same values.
            Doing = DOING,
            Visible = NOT_TRIGGER,
            unopen = NOT_TRIGGER,
            Triggerable = NOT_TRIGGER,
            STARTED = NOT_TRIGGER,
            Opened = NOT_TRIGGER,
            Over = NOT_TRIGGER,
            Delay = NOT_TRIGGER,
        }
        /// <summary>
        /// Kinds of dungeon event. The dungeon loader names them in capitals (CHEST, MONSTER, ...),
        /// the dungeon screens by word (Chest, Monster, ...): the two names of a kind share its value.
        /// </summary>
        public enum EType
        {
            ACTIVE_GROUND,
            ARTIFACT_SAVE,
            AltarEvent,
            BAT,
            BOSS,
            BOX,
            Bridge,
            CARD,
            CHEST,
            CHESTMONSTER,
            Choose,
            ELITE_MONSTER,
            END,
            ET_BOSS,
            HEIRLOOM,
            INVISIABLE,
            MONSTER,
            MULTICARD,
            M_ATTR,
            MonsterEvent,
            MouseTrap,
            PORTAL,
            RECOVERY,
            RebornPoint,
            SMALL,
            StartEvent,
            StrongPointEvent,
            TENT,
            TGTG,
            TOGGLE,
            TRANSMITPORTAL,
            TRANSPARENT,
            TRAP,
            WARRIOR,
            WormHole,
            WormHoleOutlet,
            // Other names of the same kinds.
            Card = CARD,
            Chest = CHEST,
            ChestMonster = CHESTMONSTER,
            Heirloom = HEIRLOOM,
            Monster = MONSTER,
            SmallEvent = SMALL,
            Trap = TRAP,
            ShootBat = BAT,
            TransmitPortal = TRANSMITPORTAL,
            Warrior = WARRIOR,
            Warror = WARRIOR,
            // An end event's boss portal (MultiEndEventBehaviour; MultiDungeonsApp.CreateEndEvent
            // makes the same portal for TRANSMITPORTAL).
            End_1 = TRANSMITPORTAL,
            // The adventure tips' and the game summary's names of the crossbow game, the traps
            // and the card game (UI_AdventureTips_Logic, UI_EventSettlement_Logic.SettleGameExp,
            // to which UI_ShootBatEvent_Logic passes ShootBat and UI_CardEvent_Logic MULTICARD).
            ET_SHOOT_BAT_EVENT = BAT,
            CHALLENGE_BOSS_GAME = BAT,
            ET_TRAP = TRAP,
            NORMAL_GAME = MULTICARD,
        }
        /// <summary>Reads the event tables, one a kind of event.</summary>
        public static class EventFetcher
        {
            private static readonly Type[] mEventTables =
            {
                typeof(MonsterEvent), typeof(ChestEvent), typeof(TrapEvent), typeof(AltarEvent), typeof(StrongpointEvent),
                typeof(CardEvent), typeof(ShootBatEvent), typeof(BossEvent), typeof(ChestMonsterEvent), typeof(StartEvent),
                typeof(ToggleEvent), typeof(EndEvent), typeof(SmallEvent),
            };

            /// <summary>A copy of the event idx, looked up in every event table; null if none holds it.</summary>
            public static BaseEvent GetEventCopy(int idx)
            {
                foreach (Type table in mEventTables)
                {
                    BaseEvent row = (BaseEvent)typeof(ConfigDatabase).GetMethod("Get").MakeGenericMethod(table).Invoke(ConfigDatabase.Instance, new object[] { idx });
                    if (row != null) return (BaseEvent)row.MemberwiseClone();
                }
                return null;
            }
        }

        public int Coefficient;
        public int DialogIdx;
        public EventBehaviour EventBehaviour;
        public EType EventType;
        public GameObject Ground;
        public string Icon;
        public string OwnerGuild;
        public string OwnerName;
        public Vector3 Position;
        public string ResName;
        public EState State;
        public int TriggerDialogIdx;

        /// <summary>Places the event on ground idx of group gid: its object is made at position, under parent if one is given.</summary>
        public void InitGround(int gid, int idx, Vector3 position, Transform parent = null)
        {
            Position = position;
            Ground = new GameObject((string.IsNullOrEmpty(ResName) ? Name : ResName) + "_" + gid + "_" + idx);
            if (parent != null)
            {
                Ground.transform.SetParent(parent);
            }
            Ground.transform.position = position;
        }
    }
}
