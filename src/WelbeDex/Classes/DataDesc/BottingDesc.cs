using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class BottingDesc : Notification
    {
        public long EndTime;
        public int[] HeroPos;
    }
}
