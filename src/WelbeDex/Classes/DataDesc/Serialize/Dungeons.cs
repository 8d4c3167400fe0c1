using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Dungeons
    {
        public static class DungeonsFetcher
        {
            public static object GetDungeonsCopy()
            {
            }
        }

        public string AssetsName;
        public string[] DungeonsBattleBgs;
        public string DungeonsBg;
        public GroundGroup[] GroundGroups;
        public int Idx; // GUESS
        public string LevelName;
        public string Name;

        public GroundGroup GetGroundGroupsByIdx(int p0)
        {
            // TODO sigs: ?layer
        }
    }
}
