/*
 * Lifecycle of an extended coroutine: running, paused or finished, with explicit values 0 to 2.
 */
namespace BelmeZa
{
    public enum CoroutineExState
    {
        Running = 0,

        Paused = 1,

        Finished = 2,
    }
}
