using System;
using System.Collections.Generic;
using System.Linq;

namespace Questing
{
    [Serializable]
    public class TaskBaseRuntime
    {
        public string Id;
        public string Title;
        public string Description;
        public TaskType TaskType;
        public TaskState State;
        public bool Secret;
        public bool Optional;
        public bool Started;
        public List<TaskBaseRuntime> ChildTasks = new List<TaskBaseRuntime>();
        [NonSerialized] public TaskBaseRuntime Parent;

        public bool Visible => !Secret;

        public List<TaskBaseRuntime> GetAllListVisible()
        {
            return ChildTasks.Where(t => t.Visible).ToList();
        }
    }

    /// <summary>
    /// Every node of a runtime quest tree is a TaskRuntime.
    /// </summary>
    [Serializable]
    public class TaskRuntime : TaskBaseRuntime
    {
        public TaskRuntime GetTopMostTask()
        {
            return Parent is TaskRuntime parent ? parent.GetTopMostTask() : this;
        }

        /// <summary>
        /// This task or one below it with the given id, case ignored; null when absent.
        /// </summary>
        public TaskRuntime GetTaskFromChildren(string id)
        {
            if (string.Equals(Id, id, StringComparison.OrdinalIgnoreCase)) return this;
            return ChildTasks.Select(t => ((TaskRuntime)t).GetTaskFromChildren(id)).FirstOrDefault(t => t != null);
        }
    }
}
