// Stand-in for Unity UI (UnityEngine.UI) and TextMeshPro (TMPro), which are not served here: the
// components keep their values and raise their events; nothing is drawn.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new();
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
        public void SetText(string sourceText) => text = sourceText;
    }
}
