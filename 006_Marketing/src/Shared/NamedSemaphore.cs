using System;
using System.Threading;
using System.Runtime.InteropServices;

namespace Shared {
    /// <summary>
    /// Semaphore class which wraps Platform Semaphore api
    /// </summary>
    internal class NamedSemaphore : WaitHandle {
        /// <summary>
        /// Create an unnamed semaphore.
        /// </summary>
        /// <param name="initialCount">initial count of the semaphore</param>
        /// <param name="maximumCount">maximum count of the semaphore</param>
        internal NamedSemaphore(int initialCount, int maximumCount)
            : this(initialCount, maximumCount, null) {
        }
 
        /// <summary>
        /// Create a named semaphore.
        /// </summary>
        /// <param name="initialCount">initial count of the semaphore</param>
        /// <param name="maximumCount">maximum count of the semaphore</param>
        /// <param name="name">
        /// name of the semaphore kernel object, or null if unnamed
        /// </param>
        internal NamedSemaphore(int initialCount, int maximumCount, string name) {
            IntPtr handle = NativeMethods.CreateSemaphore(IntPtr.Zero, initialCount, maximumCount, name);
            base.Handle = handle;
        }

        internal NamedSemaphore(int initialCount, int maximumCount, string name, out bool createdNew) {
            createdNew = false;
            IntPtr handle
                = NativeMethods.CreateSemaphore(IntPtr.Zero, initialCount, maximumCount, name);
            // Read the error right after CreateSemaphore, before any other call can replace it.
            int lastError = Marshal.GetLastWin32Error();
            // Only error 183 marks the semaphore as already existing; any other value, a failed
            // create included, reports it as new.
            createdNew = (lastError != 183);
            
            base.Handle = handle;
        }

        internal int Release() {
            return Release(1);
        }

        internal int Release(int releaseCount) {
            int previousCount = 0;
            // ReleaseSemaphore fails when releaseCount would lift the count past maximumCount, so
            // releasing too much throws here.
            if (!NativeMethods.ReleaseSemaphore( base.Handle, releaseCount, out previousCount))
                throw new Exception();

            // This is the count before this release was added, not after.
            return previousCount;
        }
    }
}
