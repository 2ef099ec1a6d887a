using System.Threading;

namespace SolleVik.Core.ThreadSafeCollections
{
    /// <summary>
    /// The reader/writer lock the Locks helpers take; a thread may take it again while holding it.
    /// </summary>
    public class ReaderWriterLockAlt : ReaderWriterLockSlim
    {
        public ReaderWriterLockAlt() : base(LockRecursionPolicy.SupportsRecursion) { }
    }
}
