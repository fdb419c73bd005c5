/*
 * Defines a designed quest tree and turns it into a fresh runtime tree. ToRuntimeTaskEx copies
 * each field, starts every node as INCOMPLETE and converts the children recursively. Then it
 * points each child's Parent at the new node, the link that GetTopMostTask climbs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Questing.TaskState;

namespace Questing
{
    /// <summary>
    /// A quest or task as designed in the QuestsStock.
    /// </summary>
    [Serializable]
    public class TaskStockBaseEntry
    {
        public string Id;
        public string Title;
        public string Description;
        public TaskType TaskType;
        public bool Secret;
        public bool Optional;
        public List<TaskStockBaseEntry> ChildTasks = new List<TaskStockBaseEntry>();
    }

    public static class TaskStockBaseEntryExtensions
    {
        public static TaskRuntime ToRuntimeTaskEx(this TaskStockBaseEntry entry)
        {
            var runtime = new TaskRuntime
            {
                Id = entry.Id,
                Title = entry.Title,
                Description = entry.Description,
                TaskType = entry.TaskType,
                State = INCOMPLETE,
                Secret = entry.Secret,
                Optional = entry.Optional,
                ChildTasks = entry.ChildTasks.Select(ToRuntimeTaskEx).ToList<TaskBaseRuntime>()
            };
            // Must run after the children are built, since each child is converted before its
            // parent node exists.
            runtime.ChildTasks.ForEach(child => child.Parent = runtime);
            return runtime;
        }
    }
}
