using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class EndlessTowerBotting : BottingDesc
    {

        public EndlessTowerBotting()
        {
        }

        /// <summary>A copy of other, field by field.</summary>
        public EndlessTowerBotting(EndlessTowerBotting other)
        {
            ConfigDatabase.CopyFields(other, this);
        }
    }
}
