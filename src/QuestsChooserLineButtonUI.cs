/*
 * Holds one quest line's label, completion toggle and the quest it shows, filled in by
 * QuestPanelUI.
 */
using Architecture;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace Questing
{
    public class QuestsChooserLineButtonUI : MonoBehaviour
    {
        public TextMeshProUGUI TMPText;

        [FormerlySerializedAs("ToggleButtonUI")]
        public ToggleTextSpriteMonoUI toggleTextSpriteMonoUI;

        public TaskBaseRuntime TaskRuntime;
    }
}
