using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class HelpDocument
    {
        public static class HelpFetcher
        {
            public static object GetHelpDocumentList()
            {
            }
        }

        public string Description;
        public string Icon;
        public string Infomation;
        public int Pid;
        public string Title;
    }
}
