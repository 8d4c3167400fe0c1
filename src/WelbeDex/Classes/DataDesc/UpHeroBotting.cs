using System;
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class UpHeroBotting : BottingDesc
    {
        public CrusadeTask CrusadeTask;
    }
}
