/*
 * Keeps the client copy of the player's idle tasks, with one list for each notification type, and
 * of the player's buildings, keyed by building type. Init rebuilds both from a full sync packet.
 * After that, SnapshotBotting applies single add, modify or remove steps at list positions sent by
 * the server, and SnapshotBuilding swaps in a building looked up by its index. Snapshot tasks are
 * stored as new objects made by CloneBotData, and the notification type decides which task class
 * is expected. The getters hand out the stored lists and buildings themselves, so callers see the
 * live state and can change it.
 */
using System;
using System.Collections.Generic;

using WelbeDex.Classes.DataDesc;

using WelbeDex.Classes.DataDesc.Serialize;

using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;

namespace WelbeDex.Classes.Manager
{
    public class BottingManager : DescObject
    {
        /// <summary>
        /// The packet's Operator number maps to this enum by order: 0 is Add, 1 is Modify and 2 is
        /// Remove. Any other number matches no case in the switch and changes nothing.
        /// </summary>
        private enum SnapshotOperation
        {
            Add,
            Modify,
            Remove
        }

        #region 字段

        /**
         * 当前玩家的挂机任务队列
         */
        private Dictionary<Notification.NType, List<Notification>> mBotQueue = new Dictionary<Notification.NType, List<Notification>>();

        /**
         * 当前玩家的建筑列表
         */
        private Dictionary<Building.Type, Building> mBuildQueue = new Dictionary<Building.Type, Building>(8);



        #endregion

        
        #region 构造  
        /// <summary>
        /// All six lists are created up front because Init and SnapshotBotting reach them through
        /// the indexer, which throws for a type that has no list.
        /// </summary>
        public BottingManager()
        {
            mBotQueue.Add(Notification.NType.Kitchen, new List<Notification>());
            mBotQueue.Add(Notification.NType.Chapter, new List<Notification>());
            mBotQueue.Add(Notification.NType.EndlessTower, new List<Notification>());
            mBotQueue.Add(Notification.NType.UpgradeHero, new List<Notification>());
            mBotQueue.Add(Notification.NType.ProtoHero, new List<Notification>());
            mBotQueue.Add(Notification.NType.Quiz, new List<Notification>());
        }

        public void Init(NetPacket.SyncBot packet)
        {
            // The Quiz list is emptied here but never filled from the packet, so it only holds
            // entries added by later snapshots.
            mBotQueue[Notification.NType.ProtoHero].Clear();
            mBotQueue[Notification.NType.Chapter].Clear();
            mBotQueue[Notification.NType.Kitchen].Clear();
            mBotQueue[Notification.NType.Quiz].Clear();
            mBotQueue[Notification.NType.UpgradeHero].Clear();
            mBotQueue[Notification.NType.EndlessTower].Clear();

            for (int i = 0; i < packet.TowerList.Count; i++)
            {
                BottingDesc botting = new EndlessTowerBotting(packet.TowerList[i]);
                mBotQueue[Notification.NType.EndlessTower].Add(botting);
            }
            for (int i = 0; i < packet.ChapterList.Count; i++)
            {
                BottingDesc botting = new ChapterBotting(packet.ChapterList[i]);
                mBotQueue[Notification.NType.Chapter].Add(botting);
            }
            for (int i = 0; i < packet.CrusadeList.Count; i++)
            {
                BottingDesc botting = new CrusadeBotting(packet.CrusadeList[i]);
                // Crusade entries are stored under ProtoHero, the same pairing that CloneBotData
                // uses.
                mBotQueue[Notification.NType.ProtoHero].Add(botting);
            }
            for (int i = 0; i < packet.KitchenList.Count; i++)
            {
                BottingDesc botting = new KitchenBotting(packet.KitchenList[i]);
                mBotQueue[Notification.NType.Kitchen].Add(botting);
            }
            for (int i = 0; i < packet.UpHeroList.Count; i++)
            {
                BottingDesc botting = new UpHeroBotting(packet.UpHeroList[i]);
                mBotQueue[Notification.NType.UpgradeHero].Add(botting);
            }


            // Dictionary.Add throws on a repeated building type, so the packet must carry at most
            // one building per type.
            mBuildQueue.Clear();
            for (int i = 0; i < packet.BuildingList.Count; i++)
            {
                Building building = new Building(packet.BuildingList[i]);
                mBuildQueue.Add(building.BType, building);
            }
        }

        public void SnapshotBotting(NetPacket.SnapshotBot iPacket)
        {
            Notification.NType type = iPacket.Type;
            BottingDesc origin = iPacket.Botting;
            SnapshotOperation option = (SnapshotOperation)iPacket.Operator;
            int pos = iPacket.Pos;

            // A type with no list throws KeyNotFoundException here, before any change is made.
            List<Notification> queue = mBotQueue[type];

            Notification botBase = null;

            switch (option)
            {
                case SnapshotOperation.Remove:

                    // A pos at or past the end is ignored: with 3 entries, pos 3 removes nothing
                    // and pos 2 removes the last one.
                    if (queue.Count > pos)
                    {
                        queue.RemoveAt(pos);
                    }

                    break;
                case SnapshotOperation.Modify:

                    // Only the Chapter, Kitchen, UpgradeHero, EndlessTower and ProtoHero types can be
                    // cloned; Modify and Add for any other type get null and change nothing.
                    botBase = CloneBotData(type, origin);
                    if (botBase != null)
                    {
                        // pos must already be inside the list here, or the indexer throws.
                        queue[pos] = botBase;
                    }
                    break;
                case SnapshotOperation.Add:

                    botBase = CloneBotData(type, origin);
                    if (botBase != null)
                    {
                        // Add ignores pos and always appends at the end of the list.
                        queue.Add(botBase);
                    }
                    break;
            }
        }

        public void SnapshotBuilding(NetPacket.SnapshotBuilding msg)
        {
            int macIdx = msg.BuildIdx;
            // The snapshot carries only an index, so the building object comes from the fetcher
            // and not from the packet.
            Building building = Building.BuildingFetcher.GetBuildingByIdx(macIdx);
            if (building == null)
            {
                LogListener.LogError("查询建筑失败，Idx = " + macIdx);
                return;
            }

            Building.Type bType = building.BType;

            // Only types that the last Init stored are replaced; a building of a new type is not
            // added.
            if (mBuildQueue.ContainsKey(bType))
            {
                mBuildQueue[bType] = building;
            }
        }
        #endregion

        public Building GetBuilding(global::WelbeDex.Classes.DataDesc.Serialize.Building.Type type)
        {
            // Returns null for a building type that the last Init did not include.
            if (!mBuildQueue.ContainsKey(type)) return null;

            return mBuildQueue[type];
        }

        public int BuildingCount
        {
            get
            {
                return this.mBuildQueue.Count;
            }
        }
        public List<Notification> GetNotificationList(Notification.NType type)
        {
            if (!mBotQueue.ContainsKey(type))
            {
                return null;
            }

            // Returns the stored list itself, so a caller's changes alter this manager's queue.
            return mBotQueue[type];
        }

        public Notification GetLastNotification(Notification.NType type)
        {
            if (!mBotQueue.ContainsKey(type))
            {
                return null;
            }

            List<Notification> botList = mBotQueue[type];
            if (botList.Count < 1)
            {
                return null;
            }

            Notification botBase = botList[0];

            // Keeps the entry with the greatest AlarmTime, and ties keep the earlier entry because
            // the test is strict. For alarm times 5, 9, 9 the entry at index 1 is returned.
            for (int i = 1; i < botList.Count; i++)
            {
                if (botList[i].AlarmTime > botBase.AlarmTime)
                {
                    botBase = botList[i];
                }
            }

            return botBase;
        }
        #region 过滤方法

        //根据类型来判断使用的克隆对象
        private BottingDesc CloneBotData(Notification.NType type, BottingDesc origin)
        {
            BottingDesc botBase = null;

            switch (type)
            {
                case Notification.NType.Chapter:

                    // The as cast yields null when origin's runtime class does not match the type,
                    // so a mismatched entry also gives null and the queue is left unchanged.
                    ChapterBotting chpBot = origin as ChapterBotting;
                    if (chpBot != null)
                    {
                        // The queue receives a new object built from chpBot, not the packet's own
                        // instance.
                        botBase = new ChapterBotting(chpBot);
                    }
                    break;
                case Notification.NType.Kitchen:
                    KitchenBotting kitBot = origin as KitchenBotting;
                    if (kitBot != null)
                    {
                        botBase = new KitchenBotting(kitBot);
                    }
                    break;
                case Notification.NType.UpgradeHero:
                    UpHeroBotting upHeroBot = origin as UpHeroBotting;
                    if (upHeroBot != null)
                    {
                        botBase = new UpHeroBotting(upHeroBot);
                    }
                    break;
                case Notification.NType.EndlessTower:
                    EndlessTowerBotting towerBot = origin as EndlessTowerBotting;
                    if (towerBot != null)
                    {
                        botBase = new EndlessTowerBotting(towerBot);
                    }
                    break;
                case Notification.NType.ProtoHero:
                    CrusadeBotting crusadeBot = origin as CrusadeBotting;
                    if (crusadeBot != null)
                    {
                        botBase = new CrusadeBotting(crusadeBot);
                    }
                    break;
            }

            return botBase;
        }
        #endregion
    }
}
