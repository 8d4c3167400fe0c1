using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Effect
    {
        public static class EffectFetcher
        {
            public static object GetEffectCopy()
            {
            }
        }

        public string AssetsName;
        public int AudioClipIdx;
        public string BundleName;
        public string ExtinctAnchor;
        public int LifeTime; // GUESS
        public bool ParentDependencies;
        public string SpawnAnchor;
    }
}
