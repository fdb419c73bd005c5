/*
 * Keeps runtime quest trees keyed by upper-cased quest id, and creates each one from the injected
 * QuestsStock the first time GetOrInitRuntimeTaskById asks for it. Callers name a root quest id
 * plus a child task id, so the root is fetched or created first and the child is then looked up
 * inside its tree. A state change goes down to non-secret, non-optional children of SEQUENTIAL and
 * ALL tasks, and QuestUpdated is raised once for the named task. Initialize or SetAllRuntimeQuests
 * must run before any lookup, because both create the dictionary every other method reads.
 */
using Architecture;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using static Questing.TaskState;

namespace Questing
{
    public class QuestManager : IInitializable
    {
        /// <summary>
        /// Source of quest definitions that InitializeRuntimeQuest converts into runtime trees.
        /// </summary>
        [Inject] private QuestsStock _questsStock;

        /// <summary>
        /// Raised only by ChangeTaskState, and only for the task named there, not for children
        /// changed by propagation.
        /// </summary>
        public Action<QuestUpdateData> QuestUpdated;

        /// <summary>
        /// Keys are ids upper-cased with the invariant culture, so "q1" and "Q1" hit the same
        /// entry.
        /// </summary>
        [NonSerialized] private Dictionary<string, TaskBaseRuntime> _runtimeQuests;

        public Dictionary<string, TaskBaseRuntime> runtimeQuests
        {
            get => _runtimeQuests;
            set => _runtimeQuests = value;
        }

        /// <summary>
        /// Replaces every stored quest; Dictionary.Add throws ArgumentException if two quests share
        /// an id once upper-cased.
        /// </summary>
        public void SetAllRuntimeQuests(List<TaskRuntime> questRuntimes)
        {
            runtimeQuests = new Dictionary<string, TaskBaseRuntime>();

            foreach (var q in questRuntimes)
            {
                runtimeQuests.Add(q.Id.ToUpperInvariant(), q);
            }
        }

        public void Initialize()
        {
            runtimeQuests = new Dictionary<string, TaskBaseRuntime>();
        }

        /// <summary>
        /// Only revealing is allowed: a true value returns before anything is looked up or created.
        /// </summary>
        public void ChangeSecret(string mainTaskId, string taskId, bool newSecret)
        {
            if (newSecret)
            {
                // We should not be able to have a quest secret after being not.
                return;
            }

            TaskRuntime mainQuestRuntime = GetOrInitRuntimeTaskById(mainTaskId);
            if (mainQuestRuntime == null)
            {
                Debug.LogWarning("Can't update non existing quest " + mainTaskId);
                return;
            }

            // The top-most task is marked Started even when the child id is not found below.
            mainQuestRuntime.GetTopMostTask().Started = true;
            TaskBaseRuntime taskRuntime = mainQuestRuntime.GetTaskFromChildren(taskId);
            if (IsEmptyLog(taskRuntime)) return;
            taskRuntime.Secret = newSecret;
            taskRuntime.Started = true;
        }

        public void ChangeTaskState(string questID, string taskId, TaskState newTaskState)
        {
            IsQuestDiscovered(questID);

            TaskRuntime questRuntime = GetOrInitRuntimeTaskById(questID);
            if (IsEmptyLog(questRuntime)) return;

            TaskBaseRuntime task = questRuntime.GetTaskFromChildren(taskId);

            if (IsEmptyLog(task)) return;

            // With equal states nothing is written and no event fires.
            if (task.State == newTaskState) // No change => No need to update quest.
                return;

            SetTaskState(task, newTaskState);

            QuestUpdated?.Invoke(new QuestUpdateData {task = task, newTaskState = newTaskState });
        }

        /// <summary>
        /// Recursive: for an ALL task with children A secret, B optional and C, setting DONE marks
        /// the task and C, then C's own eligible children. Only states other than INCOMPLETE are
        /// written, so a task already DONE stays DONE here.
        /// </summary>
        void SetTaskState(TaskBaseRuntime task, TaskState newTaskState)
        {
            if (task == null) return;

            if (newTaskState is not INCOMPLETE)
                task.State = newTaskState;

            if (task.ChildTasks.IsNullOrEmpty()) return; // No sub-tasks => No further update

            // Secret and optional children are skipped, so they keep their own state.
            if (task.TaskType is TaskType.SEQUENTIAL or TaskType.ALL) // all need to update their children. Only ANY can mark its children as done while still being incomplete.
            {
                task.ChildTasks.Where(e => !e.Secret && !e.Optional).ToList().ForEach(e => SetTaskState(e, newTaskState));
                return;
            }
            // ANY tasks leave their children untouched; only the task itself changed above.
            Debug.Log("Setting task of id: " + task.Id + " to new state while the current task is of ANY type. Meaning that this task will be marked as done despite child tasks not done yet.");
        }

        /// <summary>
        /// Returns true and logs a warning when the object is null, so callers can bail out in one
        /// line.
        /// </summary>
        private bool IsEmptyLog(object obj)
        {
            if (obj == null)
            {
                Debug.LogWarning("Object is empty");
                return true;
            }
            return false;
        }

        [CanBeNull]
        public TaskRuntime InitializeRuntimeQuest(string questId)
        {
            TaskStockBaseEntry stockQuest = _questsStock.GetQuestByID(questId);
            if (stockQuest == null)
            {
                Debug.LogWarning("No stock quest of id " + questId);
                return null;
            }

            TaskRuntime taskRuntime = stockQuest.ToRuntimeTaskEx();
            // The key comes from the stock entry's Id, not the requested string; Add throws if
            // that key already exists.
            runtimeQuests.Add(stockQuest.Id.ToUpperInvariant(), taskRuntime);
            return taskRuntime;
        }

        /// <summary>
        /// Only checks the dictionary and never creates a quest from stock.
        /// </summary>
        public bool IsQuestInitialized(string questId)
        {
            return GetRuntimeTaskById(questId) != null;
        }

        public bool IsQuestDiscovered(string questId)
        {
            return IsQuestDiscovered(questId, out TaskRuntime taskRuntime);
        }

        public bool IsQuestDiscovered(string questId, out TaskRuntime taskRuntime)
        {
            taskRuntime = GetRuntimeTaskById(questId);
            // Discovered means already created and not secret; an unknown id gives false with
            // taskRuntime null.
            return taskRuntime != null && !taskRuntime.Secret;
        }

        /// <summary>
        /// Returns null when either the quest or the task is unknown; the quest itself may be
        /// created from stock as a side effect.
        /// </summary>
        public bool? IsTaskFromMainTaskVisible(string mainTaskId, string taskId)
        {
            TaskRuntime mainTask = GetOrInitRuntimeTaskById(mainTaskId);
            return mainTask?.GetTaskFromChildren(taskId)?.Visible;
        }

        /// <summary>
        /// Can return null.
        /// </summary>
        public bool? IsTasksTaskStateFromMainTask(string mainTask, string taskId, [CanBeNull] TaskState taskState)
        {
            TaskBaseRuntime task = GetOrInitRuntimeTaskById(mainTask)?.GetTaskFromChildren(taskId);
            if (task != null)
                return task.State == taskState;
            return null;
        }

        /// <summary>
        /// The cast expects every stored value to be a TaskRuntime, as the two adding methods
        /// store; another subtype placed through the runtimeQuests setter would throw
        /// InvalidCastException.
        /// </summary>
        [CanBeNull]
        public TaskRuntime GetRuntimeTaskById(string id)
        {
            //Does not return the task if a child task has this id instead of the root task
            return runtimeQuests.TryGetValue(id.ToUpperInvariant(), out TaskBaseRuntime task) ? (TaskRuntime)task : null;
        }

        [CanBeNull]
        public TaskRuntime GetOrInitRuntimeTaskById(string id)
        {
            // Returns the stored root, otherwise creates it from stock; null only when the stock
            // has no such quest.
            return runtimeQuests.TryGetValue(id.ToUpperInvariant(), out TaskBaseRuntime runtime) ? (TaskRuntime)runtime : InitializeRuntimeQuest(id);
        }

        public List<TaskBaseRuntime> GetAllRuntimeTasks()
        {
            return runtimeQuests.Values.ToList();
        }

        public List<TaskBaseRuntime> GetInProgressTasks()
        {
            // Only root quest states are checked; subtasks are not counted separately.
            return runtimeQuests.Values.Where(q => q.State is INCOMPLETE).ToList();
        }
    }
}
