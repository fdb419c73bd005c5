/*
 * Displays one quest's title, description and completion checkmark, then one TaskUI row for each
 * visible child task under Content. Each Set call destroys the previous rows first, so repeated
 * calls never stack rows.
 */
using Architecture;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Questing.TaskState;

namespace Questing
{
    public class SingleQuestUI : MonoBehaviour
    {
        public TaskBaseRuntime TaskRuntime;

        [SerializeField] private GameObject Content;
        [SerializeField] private TextMeshProUGUI TMPTitle;
        [SerializeField] private TextMeshProUGUI TMPDesc;
        [SerializeField] private Toggle CompletedCheckmark;
        [SerializeField] private TaskUI TaskPrefab;

        /// <summary>
        /// Rows created by the latest Set; recreated empty by CleanInfo.
        /// </summary>
        private List<TaskUI> _stages;

        private void CleanInfo()
        {
            _stages = new List<TaskUI>();
            Content.transform.DestroyChildren();
        }

        public void Set(TaskBaseRuntime taskRuntime)
        {
            CleanInfo();
            TaskRuntime = taskRuntime;

            TMPTitle.SetText(taskRuntime.Title);
            TMPDesc.SetText(taskRuntime.Description);

            // The checkmark is on only for DONE.
            CompletedCheckmark.isOn = taskRuntime.State is DONE;

            // Each TaskUI then nests its own visible children, so the whole tree is drawn.
            taskRuntime.GetAllListVisible().ForEach(task =>
            {
                TaskUI taskUI = CreateTaskUI();
                _stages.Add(taskUI);
                taskUI.Set(task);
            });
        }

        private TaskUI CreateTaskUI()
        {
            return Instantiate(TaskPrefab, Content.transform).GetComponent<TaskUI>();
        }
    }
}
