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
        public Dictionary<Ground.GroundLayer, GroundGroup> GroundGroups;
        public int Idx;
        public string LevelName;
        public string Name;

        /// <summary>The ground group of a layer, or null.</summary>
        public GroundGroup GetGroundGroupsByIdx(Ground.GroundLayer layer)
        {
            GroundGroup group;
            return GroundGroups != null && GroundGroups.TryGetValue(layer, out group) ? group : null;
        }
    }
}
