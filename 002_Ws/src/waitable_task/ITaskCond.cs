/*
 * Lets a waited-on condition report completion through a single read-only flag.
 */
namespace waitable_task
{
    internal interface ITaskCond
    {
        bool IsCompleted { get; }

    }
}
