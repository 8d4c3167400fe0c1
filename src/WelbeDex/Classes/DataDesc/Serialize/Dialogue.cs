using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Dialogue
    {
        /// <summary>Reads the Dialogue table: the lines of a dialogue are the rows that share its Idx, in order.</summary>
        public static class DialogueFetcher
        {
            /// <summary>Line number step (from 0) of the dialogue idx, or null.</summary>
            public static Dialogue GetDialogueByIdx(int idx, int step)
            {
                List<Dialogue> lines = ConfigDatabase.Instance.GetList<Dialogue>().FindAll(d => d.Idx == idx);
                return step >= 0 && step < lines.Count ? lines[step] : null;
            }
        }

        public string ActorIdx;
        public string ActorName;
        public string DialogueText;
        public bool IsLeft;
        public int[] NextIdx;
        public int StateIdx;
        public int Idx;
    }
}
