/*
 * Shows a list of quest lines, one per visible runtime quest from QuestManager, and opens a detail
 * view through SingleQuestUI when a line is clicked. The list is rebuilt in Initialize and
 * whenever this object's ViewMono reports OPENED. After a rebuild, if enabled, the last clicked
 * quest is shown again if it still has a line. Each rebuild destroys the previous line objects,
 * and their click listeners with them, before creating new ones.
 */
using Architecture;
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static Questing.TaskState;

namespace Questing
{
    [RequireComponent(typeof(ViewMono))]
    public class QuestPanelUI : MonoBehaviour, IInitializable, IDisposable
    {
        // Settings :
        [SerializeField] private bool ReShowLastQuestOnEntry = true;
        /// <summary>
        /// Fetched in Awake from the same GameObject; RequireComponent keeps it present.
        /// </summary>
        private ViewMono _ViewMono;
        /// <summary>
        /// Detail view, closed instantly on every enable and opened by a line click.
        /// </summary>
        [SerializeField] private ViewMono InfoViewMono;
        [SerializeField] private GameObject ListContent;
        [SerializeField] private QuestsChooserLineButtonUI QuestLinePrefab;
        [SerializeField] private SingleQuestUI SingleQuestUI;

        /// <summary>
        /// Stored unchanged and matched with exact equality in GetQuestFromList, so case
        /// differences from the manager's upper-cased keys matter.
        /// </summary>
        private string _lastClickedQuestId;

        [Inject] private QuestManager _questManager;

        private void Awake()
        {
            _ViewMono = GetComponent<ViewMono>();
            _ViewMono.StateChanged += ViewStateChanged;
        }

        /// <summary>
        /// The list is rebuilt on every open so it reflects changes made while closed.
        /// </summary>
        private void ViewStateChanged(ViewState? oldState, ViewState newState)
        {
            if (newState == ViewState.OPENED)
            {
                RefreshQuestList();

                if (ReShowLastQuestOnEntry && !string.IsNullOrEmpty(_lastClickedQuestId))
                {
                    // A quest that is now hidden or gone has no line, so the lookup gives null and
                    // nothing reopens.
                    TaskBaseRuntime taskRuntime = GetQuestFromList(_lastClickedQuestId);
                    if (taskRuntime != null)
                    {
                        QuestLineClicked(taskRuntime);
                    }
                }
            }
        }

        public void Initialize()
        {
            // Must exist before RefreshQuestList runs, since CleanList clears it.
            _allActiveList = new List<QuestsChooserLineButtonUI>();
            RefreshQuestList();
        }

        private void OnEnable()
        {
            InfoViewMono.CloseInstantly();
        }

        private TaskBaseRuntime GetQuestFromList(string id)
        {
            // Searches only the lines built by the latest refresh.
            return _allActiveList.Find(q => q.TaskRuntime.Id == id)?.TaskRuntime;
        }

        public void QuestLineClicked(TaskBaseRuntime taskRuntime)
        {
            SingleQuestUI.Set(taskRuntime);
            // Forget discards the UniTask, so the caller does not wait for the opening animation.
            InfoViewMono.OpenAsync().Forget();
        }

        #region QuestsChooserLineButtonUI

        /// <summary>
        /// Mirrors the line objects currently under ListContent.
        /// </summary>
        private List<QuestsChooserLineButtonUI> _allActiveList;

        public void CleanList()
        {
            ListContent.transform.DestroyChildren();
            _allActiveList.Clear();
        }

        private QuestsChooserLineButtonUI CreateQuestsChooserLineButtonUI()
        {
            return Instantiate(QuestLinePrefab, ListContent.transform).GetComponent<QuestsChooserLineButtonUI>();
        }

        #endregion QuestsChooserLineButtonUI

        public void Dispose()
        {
        }

        public void RefreshQuestList()
        {
            CleanList();
            List<TaskBaseRuntime> tasksList = _questManager.GetAllRuntimeTasks();
            if (tasksList.Count <= 0) return;

            tasksList
                .ForEach(taskRuntime =>
                {
                    // Hidden quests get no line and therefore cannot be reshown on entry.
                    if (!taskRuntime.Visible) return;

                    QuestsChooserLineButtonUI line = CreateQuestsChooserLineButtonUI();
                    _allActiveList.Add(line);
                    line.TaskRuntime = taskRuntime;
                    line.TMPText.SetText(taskRuntime.Title);

                    if (taskRuntime.State is DONE)
                    {
                        line.toggleTextSpriteMonoUI.SetOn();
                    }
                    else
                    {
                        line.toggleTextSpriteMonoUI.SetOff();
                    }

                    line.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // The closure captures this line's task, so each button reports its own
                        // quest.
                        _lastClickedQuestId = taskRuntime.Id;
                        QuestLineClicked(taskRuntime);
                    });
                });
        }
    }
}
