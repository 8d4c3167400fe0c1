using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize.Setting
{
    public class PvpSetting
    {
        public enum Instance
        {
            BuyTicketAmount,
            BuyTicketCost,
            LevelLimit,
            MaxTicket,
            TicketRecoverSpeed,
        }
    }
}
