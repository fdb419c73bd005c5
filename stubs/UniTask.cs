// Stand-in for UniTask (Cysharp.Threading.Tasks), which is not served here: a struct over a Task.
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    public readonly struct UniTask
    {
        readonly Task _task;
        UniTask(Task task) => _task = task;

        public static UniTask CompletedTask => new(Task.CompletedTask);

        /// <summary>Lets the task run without awaiting it, and reports a fault.</summary>
        public void Forget() => _task?.ContinueWith(t => UnityEngine.Debug.LogWarning(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
    }
}
