using WelbeDex.Classes.DataDesc.Serialize;
using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class CrusadeBotting : BottingDesc
    {
        public int[,] AiInfo;
        public CrusadeTask CrusadeTask;
        public int PlayerPos;
        public long StartTime;

        public CrusadeBotting()
        {
        }

        /// <summary>A copy of other, field by field.</summary>
        public CrusadeBotting(CrusadeBotting other)
        {
            ConfigDatabase.CopyFields(other, this);
        }
    }
}
