/*
 * Parameterless void delegate type, usable for any callback that needs no arguments.
 */
namespace SolleVik.Core
{
    public delegate void ControlInvoker();
}
