using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class HelpDocument
    {
        /// <summary>Reads the HelpDocument table.</summary>
        public static class HelpFetcher
        {
            public static List<HelpDocument> GetHelpDocumentList()
            {
                return new List<HelpDocument>(ConfigDatabase.Instance.GetList<HelpDocument>());
            }
        }

        public string Description;
        public string Icon;
        public string Infomation;
        public int Pid;
        public string Title;
    }
}
