using UnityEngine;
using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class BaseEvent
    {
        public enum EState
        {
            Activated,
            Active,
            Begin,
            Begining,
            CanTrigger,
            Completed,
            DESTROIED,
            DOING,
            Delay,
            Doing,
            Effective,
            FREQUENCY,
            Ineffective,
            Invalid,
            NOT_TRIGGER,
            Opened,
            Over,
            STARTED,
            Triggerable,
            Undoing,
            Visible,
            battling,
            invisible,
            unopen,
        }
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
            CHALLENGE_BOSS_GAME,
            CHEST,
            CHESTMONSTER,
            Card,
            Chest,
            ChestMonster,
            Choose,
            ELITE_MONSTER,
            END,
            ET_BOSS,
            ET_SHOOT_BAT_EVENT,
            ET_TRAP,
            End_1,
            HEIRLOOM,
            Heirloom,
            INVISIABLE,
            MONSTER,
            MULTICARD,
            M_ATTR,
            Monster,
            MonsterEvent,
            MouseTrap,
            NORMAL_GAME,
            PORTAL,
            RECOVERY,
            RebornPoint,
            SMALL,
            ShootBat,
            SmallEvent,
            StartEvent,
            StrongPointEvent,
            TENT,
            TGTG,
            TOGGLE,
            TRANSMITPORTAL,
            TRANSPARENT,
            TRAP,
            TransmitPortal,
            Trap,
            WARRIOR,
            Warrior,
            Warror,
            WormHole,
            WormHoleOutlet,
        }
        public static class EventFetcher
        {
            public static object GetEventCopy()
            {
            }
        }

        public int Coefficient;
        public int DialogIdx;
        public EventBehaviour EventBehaviour;
        public EType EventType;
        public GameObject Ground;
        public string Icon;
        public int Idx;
        public string Name;
        public string OwnerGuild;
        public string OwnerName;
        public Vector3 Position;
        public string ResName;
        public EState State;
        public int TriggerDialogIdx;

        public void InitGround(int p0, int p1, int p2, int p3)
        {
            // TODO sigs: int, int, ?newPos, ?null / ?ground.GId, ?ground.Idx, ?ground.Position, ?null / int, int, ?pos / int, int, ?ground.Position / ?ground.GId, ?ground.Idx, ?ground.Position
        }
    }
}
