using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Item : Goods
    {
        public enum Type
        {
            Alchemy,
            BlackSoul,
            Building,
            COIN,
            COMMON,
            CUISINE_MATERIAL,
            Chip,
            Commitment,
            Diamond,
            DrawCards,
            EquipmentDrop,
            EquipmentSignalFlag,
            Food,
            Fragment,
            GodRune,
            Gold,
            Hero,
            HeroElementSoul,
            HeroSoul,
            Material,
            Medicament,
            Money,
            MonsterChip,
            MonsterPiece,
            Necessary,
            PET,
            Potion,
            Props,
            SOULSTONE,
            Scroll,
            Token,
            Toy,
            Treasure,
            UnLimitChip,
            VIGOR,
            headIcon,
            失落材料,
            封印石,
            牛牛哞哞,
            Equipment,
            /// <summary>Experience items (the storage shows their Exp).</summary>
            Item,
            // Other names of the same kinds.
            ITEM = Item,
            FOOD = Food,
            食物 = Food,
            FRAGMENT = Fragment,
            // The kitchen's ingredients: the chest screen's name (UI_ChestItemNew_Logic labels them
            // Ingredient), the new kitchen's CUISINE_MATERIAL.
            Stuff = CUISINE_MATERIAL,
        }

        public int[] AcquirePath;
        public string AcquireUiPath;
        public int CompoundCookLevel;
        public int[] CompoundMaterial1;
        public int[] CompoundMaterial2;
        public int[] CompoundMaterial3;
        public bool IsCompound;
        public string LargeClassPath;
        public long ShortenTime;
        public int ShortenTimeGold;
        public string SubClassPath;
    }
}
