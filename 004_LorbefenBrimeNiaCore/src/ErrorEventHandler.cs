/*
 * Declares the handler signature for error events, taking the ErrorEventArgs of System.IO.
 */
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
}
