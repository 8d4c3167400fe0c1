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
        public enum Type
        {
            AddGold,
            Altar,
            BELLATOR,
            BUILDING_HEADQUARTERS,
            Barracks,
            COMPOUND,
            Chapter,
            DarkVigorValue,
            Dungeons,
            EmpirerHall,
            FOOD,
            FeverGoldValue,
            FitnessBureau,
            FormationQueue,
            Gold,
            GoldSource,
            GrainGranary,
            House,
            Island,
            Kitchen,
            Market,
            MarvelousAdventure,
            MaxTeamLifeValue,
            Riches,
            Spring,
            Storage,
            Swimming,
            T_COK,
            Tavern,
            TheDungeon,
            VigorSpring,
            Vigour,
            WarriorTower,
            Workshop,
            World,
            WorldTree,
            commander,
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
