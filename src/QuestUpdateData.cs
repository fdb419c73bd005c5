/*
 * One QuestUpdated event: a runtime task and its new state.
 */
namespace Questing
{
    public class QuestUpdateData
    {
        public TaskBaseRuntime task;
        public TaskState newTaskState;
    }
}
