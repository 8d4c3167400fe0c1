using System;
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class UpHeroBotting : BottingDesc
    {
        public CrusadeTask CrusadeTask;

        public UpHeroBotting()
        {
        }

        /// <summary>A copy of other, field by field.</summary>
        public UpHeroBotting(UpHeroBotting other)
        {
            ConfigDatabase.CopyFields(other, this);
        }
    }
}
