using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Dungeons
    {
        /// <summary>Reads the Dungeons table.</summary>
        public static class DungeonsFetcher
        {
            public static Dungeons GetDungeonsCopy(int idx)
            {
                Dungeons row = ConfigDatabase.Instance.Get<Dungeons>(idx);
                return row == null ? null : (Dungeons)row.MemberwiseClone();
            }
        }

        public string AssetsName;
        public string[] DungeonsBattleBgs;
        public string DungeonsBg;
        public GroundGroup[] GroundGroups;
        public int Idx;
        public string LevelName;
        public string Name;

        /// <summary>The ground group of a layer, or null.</summary>
        public GroundGroup GetGroundGroupsByIdx(int layer)
        {
            if (GroundGroups == null || layer < 0 || layer >= GroundGroups.Length) return null;
            return GroundGroups[layer];
        }
    }
}
