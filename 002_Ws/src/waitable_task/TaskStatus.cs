/*
 * Lists four task states; Running comes first, so it is the default value.
 */
namespace waitable_task
{
    internal enum TaskStatus
    {
        Running,
        RanToCompletion,
        Faulted,
        Canceled
    }
}
