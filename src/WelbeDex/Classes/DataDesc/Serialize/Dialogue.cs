using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Dialogue
    {
        public static class DialogueFetcher
        {
            public static object GetDialogueByIdx()
            {
            }
        }

        public string ActorIdx;
        public string ActorName;
        public string DialogueText;
        public bool IsLeft;
        public int[] NextIdx;
        public int StateIdx;
    }
}
