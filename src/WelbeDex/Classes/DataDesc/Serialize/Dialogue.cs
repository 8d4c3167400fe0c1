using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Dialogue
    {
        /// <summary>Reads the Dialogue table: the entries of a dialogue are the rows that share its Idx, in order.</summary>
        public static class DialogueFetcher
        {
            /// <summary>
            /// Entry step of the dialogue idx, or null. Entries are numbered from 1 in file order
            /// (every caller starts a dialogue at step 1), and NextIdx holds the numbers of the
            /// entries that follow.
            /// </summary>
            public static Dialogue GetDialogueByIdx(int idx, int step)
            {
                List<Dialogue> lines = ConfigDatabase.Instance.GetList<Dialogue>().FindAll(d => d.Idx == idx);
                return step >= 1 && step <= lines.Count ? lines[step - 1] : null;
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
