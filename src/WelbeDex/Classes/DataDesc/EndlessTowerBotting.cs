using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class EndlessTowerBotting : BottingDesc
    {
    }
}
