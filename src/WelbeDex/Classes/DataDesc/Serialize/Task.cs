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
        /// <summary>Reads the Task table.</summary>
        public static class TaskFether
        {
            public static Task GetTaskCopy(int idx)
            {
                Task row = ConfigDatabase.Instance.Get<Task>(idx);
                return row == null ? null : (Task)row.MemberwiseClone();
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
