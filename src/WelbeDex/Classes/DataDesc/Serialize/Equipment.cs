using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Equipment : Goods
    {
        public enum AttrTypes
        {
            Atk,
            Atk_p,
            Def,
            Def_p,
            HP,
        }
        /// <summary>
        /// The three worn slots, by their place (UI_HeroEquip_Logic: equipTypeNum 3, the worn
        /// slot mWearEquipList[(int)PartType]); an empty slot's picture names them by body part
        /// (UI_Equip_Element.SetNotEquip: Head 0, Upper 1, Lower 2).
        /// </summary>
        public enum PartTypes
        {
            Weapon,
            Armor,
            Accessory,
            Head = Weapon,
            Upper = Armor,
            Lower = Accessory,
        }

        /// <summary>
        /// The extra attributes of a piece (its affix), shown beside its own; whole amounts,
        /// the _p kinds in percent. A piece without one has an affix with no attributes.
        /// </summary>
        public class EquipAffix
        {
            public DescObject.Quality ColorQuality;
            public AttrTypes[] AttrType = new AttrTypes[0];
            public int[] AttrAmount = new int[0];
        }

        public EquipAffix Affix = new EquipAffix();
        /// <summary>Amounts of AttrType, the _p kinds in percent (10 is +10%).</summary>
        public float[] AttrAmount;
        public AttrTypes[] AttrType;
        public DescObject.Quality ColorQuality;
        public int Eid;
        public bool IsUse;
        public int Level;
        public int MaxLevel;
        public int NeedCrystal;
        public int NeedHeroLevel;
        public PartTypes PartType;
        public Hero.Profession[] Profession;
        public int[] Skills;
        public string SuitIcon;
        public string SuitName;
        public int[] UnpackAmount;
    }
}
