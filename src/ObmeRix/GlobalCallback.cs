/*
 * Callback delegate shapes that take zero to three typed arguments.
 */
namespace ObmeRix
{
    public delegate void GlobalCallback();
    public delegate void GlobalCallback<T>(T arg1);
    public delegate void GlobalCallback<T, U>(T arg1, U arg2);
    public delegate void GlobalCallback<T, U, V>(T arg1, U arg2, V arg3);
}
