/*
 * Enums for task grouping kind, completion state and visibility mode of quest tasks.
 */
namespace Questing
{
    public enum TaskType
    {
        SEQUENTIAL,
        ALL,
        ANY,
    }

    public enum TaskState
    {
        INCOMPLETE,
        DONE
    }

    public enum VisibilityType
    {
        SEQUENTIAL,
        CUSTOM
    }
}
