using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Effect
    {
        /// <summary>Reads the Effect table.</summary>
        public static class EffectFetcher
        {
            /// <summary>A copy of the effect named name, or null.</summary>
            public static Effect GetEffectCopy(string name)
            {
                Effect row = ConfigDatabase.Instance.GetList<Effect>().Find(e => e.AssetsName == name);
                return row == null ? null : (Effect)row.MemberwiseClone();
            }
        }

        public string AssetsName;
        public int AudioClipIdx;
        public string BundleName;
        public Hero.BodyMask ExtinctAnchor;
        public int LifeTime;
        public bool ParentDependencies;
        public Hero.BodyMask SpawnAnchor;
    }
}
