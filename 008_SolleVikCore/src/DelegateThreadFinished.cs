/*
 * Parameterless void delegate type; any no-argument void method matches it.
 */
namespace SolleVik.Core
{
	public delegate void DelegateThreadFinished();
}
