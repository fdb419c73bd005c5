using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Architecture
{
    public enum ViewState
    {
        OPENED,
        CLOSED
    }

    /// <summary>
    /// Opens and closes its GameObject; StateChanged gets the old state (null before the first change)
    /// and the new one.
    /// </summary>
    public class ViewMono : MonoBehaviour
    {
        public Action<ViewState?, ViewState> StateChanged;

        private ViewState? _state;

        public UniTask OpenAsync()
        {
            gameObject.SetActive(true);
            SetState(ViewState.OPENED);
            return UniTask.CompletedTask;
        }

        public void CloseInstantly()
        {
            gameObject.SetActive(false);
            SetState(ViewState.CLOSED);
        }

        private void SetState(ViewState newState)
        {
            ViewState? oldState = _state;
            _state = newState;
            StateChanged?.Invoke(oldState, newState);
        }
    }
}
