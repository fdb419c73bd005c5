/*
 * Renders one task row and nests a TaskUI for each visible subtask under SubTaskListContent,
 * recursing until a task has no visible children. A quest tree is therefore drawn to its full
 * depth, each level rebuilt from scratch when Set is called.
 */
using Architecture;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Questing.TaskState;

namespace Questing
{
    public class TaskUI : MonoBehaviour
    {
        [SerializeField] private Transform SubTaskListContent;
        /// <summary>
        /// Instantiated once per visible subtask, and its Set call repeats this nesting one level
        /// deeper.
        /// </summary>
        [SerializeField] private TaskUI SubTaskPrefab;

        [SerializeField] private TextMeshProUGUI TMPSummary;
        [SerializeField] private TextMeshProUGUI TMPDesc;
        [SerializeField] private Toggle CompletedCheckmark;

        private TaskBaseRuntime _taskRuntime;
        List<TaskUI> _tasks;


        private void CleanInfo()
        {
            _tasks = new List<TaskUI>();
            SubTaskListContent.DestroyChildren();
        }

        public void Set(TaskBaseRuntime task)
        {
            _taskRuntime = task;

            // Optional tasks get a visible "[Optional] " prefix before their title.
            TMPSummary.SetText((_taskRuntime.Optional? "[Optional] " : "") + task.Title);
            TMPDesc.SetText(task.Description);

            CompletedCheckmark.isOn = task.State is DONE;

            DisplayAllTasks();
        }

        private void DisplayAllTasks()
        {
            // Clears old subtask rows first, so calling Set again rebuilds rather than appends.
            CleanInfo();
            _taskRuntime.GetAllListVisible().ForEach(subTask =>
            {
                TaskUI UiLine = CreateTaskUI();
                _tasks.Add(UiLine);
                UiLine.Set(subTask);
            });
        }


        private TaskUI CreateTaskUI()
        {
            return Instantiate(SubTaskPrefab, SubTaskListContent).GetComponent<TaskUI>();
        }
    }
}
