using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Task
    {
        public enum ObjectiveType
        {
            WarriorLevelUp,
            WarriorQualityUp,
        }
        public static class TaskFether
        {
            public static object GetTaskCopy()
            {
            }
        }
        public enum TaskType
        {
            Day,
            EveryDay,
            Guide,
            Novice,
            常规,
            成就,
        }

        public string Description;
        public int FinishAmount;
        public string Goto;
        public int GuideIdx;
        public string Icon;
        public int Idx;
        public string Name;
        public int Objective1;
        public int Objective2;
        public ObjectiveType ObjectiveTaskType;
        public int RewardChestIdx;
        public int TaskDialogueIdx;
        public TaskType Type;
        public int UnlockChapterIdx;
    }
}
