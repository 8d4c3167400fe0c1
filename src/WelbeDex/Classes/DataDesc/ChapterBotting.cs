/*
 * A BottingDesc subtype that adds no members of its own, with an empty constructor and a copy
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class ChapterBotting : BottingDesc
    {

        /// <summary>
        /// Declared because the copy constructor below removes the implicit parameterless
        /// constructor.
        /// </summary>
        public ChapterBotting()
        {
        }

        /// <summary>A copy of other, field by field.</summary>
        public ChapterBotting(ChapterBotting other)
        {
            ConfigDatabase.CopyFields(other, this);
        }
    }
}
