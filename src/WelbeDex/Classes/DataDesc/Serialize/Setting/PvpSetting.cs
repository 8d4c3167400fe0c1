using System;
using System.IO;
using LitJson;

namespace WelbeDex.Classes.DataDesc.Serialize.Setting
{
    /// <summary>
    /// The arena's single-row settings, read from Data/Config/PvpSetting.json.
    /// </summary>
    public class PvpSetting
    {
        private static PvpSetting mInstance;

        public static PvpSetting Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new PvpSetting();
                    mInstance.Load();
                }
                return mInstance;
            }
        }

        /// <summary>Tickets bought for BuyTicketCost diamonds.</summary>
        public int BuyTicketAmount;
        /// <summary>Diamonds paid for BuyTicketAmount tickets.</summary>
        public int BuyTicketCost;
        /// <summary>Lowest hero level allowed in an arena team.</summary>
        public int LevelLimit;
        /// <summary>Most tickets held at once.</summary>
        public int MaxTicket;
        /// <summary>Time (ms, as the server clock) for one ticket to come back.</summary>
        public long TicketRecoverSpeed;

        /// <summary>Reads the settings file into this object.</summary>
        public void Load()
        {
            string file = System.IO.Path.Combine(ConfigDatabase.ConfigPath, "PvpSetting.json");
            if (File.Exists(file))
            {
                ConfigDatabase.Fill(JsonMapper.ToObject(File.ReadAllText(file)), this);
            }
        }
    }
}
