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
        public enum PartTypes
        {
            Accessory,
            Armor,
            Head,
            Lower,
            Upper,
            Weapon,
        }

        public Equipment Affix;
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
