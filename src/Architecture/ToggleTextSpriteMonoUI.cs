/*
 * Holds an on/off flag that starts off and that only its two setters change.
 */
using UnityEngine;

namespace Architecture
{
    public class ToggleTextSpriteMonoUI : MonoBehaviour
    {
        public bool IsOn { get; private set; }

        public void SetOn() => IsOn = true;

        public void SetOff() => IsOn = false;
    }
}
