/*
 * Declares void delegate types named Callback that take zero, one or two generic arguments.
 */
namespace MelroRio.Utils.WinForm
{
    public delegate void Callback();

    public delegate void Callback<T0>(T0 t0);

    public delegate void Callback<T0, T1>(T0 t0, T1 t1);
}
