using System;
using System.IO;
using LitJson;

namespace WelbeDex.Classes.DataDesc.Serialize.Setting
{
    /// <summary>
    /// The multiplayer dungeon's single-row settings, read from Data/Config/MultiSetting.json on
    /// first use. The screens read them as statics (Setting.MultiSetting.CampMaxTaskSlot).
    /// </summary>
    public class MultiSetting
    {
        private static MultiSetting mInstance;

        private static MultiSetting Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new MultiSetting();
                    mInstance.Load();
                }
                return mInstance;
            }
        }

        /// <summary>Task slots of the campsite open from the start.</summary>
        public int DefaultTaskSlot;
        /// <summary>Most task slots the campsite can have.</summary>
        public int MaxTaskSlot;
        /// <summary>Diamonds to unlock each further slot, the first beyond the default first.</summary>
        public int[] TaskSlotDiamond = new int[0];

        public static int CampDefaultTaskSlot
        {
            get { return Instance.DefaultTaskSlot; }
        }

        public static int CampMaxTaskSlot
        {
            get { return Instance.MaxTaskSlot; }
        }

        public static int[] CampTaskSlotDiamond
        {
            get { return Instance.TaskSlotDiamond; }
        }

        /// <summary>Reads the settings file into this object.</summary>
        public void Load()
        {
            string file = Path.Combine(ConfigDatabase.ConfigPath, "MultiSetting.json");
            if (File.Exists(file))
            {
                ConfigDatabase.Fill(JsonMapper.ToObject(File.ReadAllText(file)), this);
            }
        }
    }
}
