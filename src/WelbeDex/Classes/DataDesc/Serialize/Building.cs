using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Building
    {
        public enum AttributeType
        {
            AddGold,
            AddGold_Free,
            BarracksCapacity,
            BottingTermLimit,
            BuyGoldAdd,
            COMPOUND_LIMIT,
            DoubleRate,
            DungeonCapacity,
            EndlessTowerAmount,
            FoodCollect,
            KitchenFoodTime,
            MAX_RECEIVE_VIGOR,
            MaxDisciple,
            MoneyModulus,
            OnHookRewardTime,
            TroopsDispatchAmount,
            Vigor,
            Vigour,
            WarriorLevelUp,
            WorkshopCompoundTime,
            handVigor,
            level,
            CookingTurnstileCount,
            CookingWaitingTurnstileCount,
        }
        /// <summary>Reads the Building table (one row per building type and level).</summary>
        public static class BuildingFetcher
        {
            public static Building GetBuildingByIdx(int idx)
            {
                Building row = ConfigDatabase.Instance.Get<Building>(idx);
                return row == null ? null : (Building)row.MemberwiseClone();
            }
        }
        /// <summary>
        /// The player's buildings. The building screen and the lobby count them 0 to BuildCount - 1
        /// and take the number as the type (UI_BuildingDevelop_Logic.Refresh: "the order of the
        /// list above must match the enum order"; UI_BuildingQueue_Logic names 0 to 5 World,
        /// Barracks, Vigor, Gold, Kitchen, Dungeons), so the six are numbered in that order. The
        /// code's other names are the same six: the two lobby switches on a button name
        /// (GameApp.OnBuildingTips, BuildingUIController._OnSelectIconDelegate) spell each one
        /// twice, and the rest follow from what their callers read of them (the player's level,
        /// the heroes' level cap, vigor, gold, cooking, the adventure's botting).
        /// </summary>
        public enum Type
        {
            WorldTree = 0,
            WarriorTower = 1,
            VigorSpring = 2,
            GoldSource = 3,
            Kitchen = 4,
            MarvelousAdventure = 5,
            // Other names of the same buildings.
            World = WorldTree,
            EmpirerHall = WorldTree,
            Riches = WorldTree,
            House = WorldTree,
            BUILDING_HEADQUARTERS = WorldTree,
            Altar = WorldTree,
            T_COK = WorldTree,
            commander = WorldTree,
            Barracks = WarriorTower,
            Chapter = WarriorTower,
            Tavern = WarriorTower,
            BELLATOR = WarriorTower,
            Spring = VigorSpring,
            Vigour = VigorSpring,
            FitnessBureau = VigorSpring,
            MaxTeamLifeValue = VigorSpring,
            Storage = VigorSpring,
            Island = VigorSpring,
            Gold = GoldSource,
            AddGold = GoldSource,
            FeverGoldValue = GoldSource,
            GrainGranary = Kitchen,
            FOOD = Kitchen,
            Workshop = Kitchen,
            Market = Kitchen,
            COMPOUND = Kitchen,
            Dungeons = MarvelousAdventure,
            TheDungeon = MarvelousAdventure,
            DarkVigorValue = MarvelousAdventure,
            Swimming = MarvelousAdventure,
            FormationQueue = MarvelousAdventure,
        }

        public AttributeType[] AttrType;
        public int[] AttributeCoeff;
        public string[] AttributeDesc1;
        public string[] AttributeDesc2;
        public string[] AttributeDesc3;
        public Type BType;
        public string Description;
        public long EndTime;
        public string Icon;
        public int Idx;
        public int Level;
        public int MaxLevel;
        public string Name;
        public int[] UpLevelBuilds;
        public int UpLevelGold;
        public int[] UpLevelGoods;
        public int[] UpLevelGoodsAmount;
        public int UpLevelHeirloom;
        public long UpLevelTime;

        public Building()
        {
        }

        /// <summary>A copy of other, field by field.</summary>
        public Building(Building other)
        {
            ConfigDatabase.CopyFields(other, this);
        }
    }
}
