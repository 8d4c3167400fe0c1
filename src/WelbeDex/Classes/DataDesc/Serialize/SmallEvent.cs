using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class SmallEvent : BaseEvent
    {
        /// <summary>
        /// What a small event gives: Gold (a gold pile) or Vit (vigor, the spring). The reward
        /// tips and sound call the gold COIN (MultiSmallEventBehaviour.RewardsEnterUI) and the
        /// drop tips GOLD or GOLD_DROP (UIDropTips, UIDropTips_Logic: the gold text).
        /// </summary>
        public enum SEvent
        {
            Gold,
            Vit,
            // Other spellings of the same values.
            GOLD = Gold,
            GOLD_DROP = Gold,
            COIN = Gold,
        }

        public SEvent Type;
    }
}
