/*
 * A manual-reset wait handle that, once armed by Reset, opens only after Set has been called the
 * configured number of times, so waiters block until that many participants signal. Reset stores
 * the count and zeroes the counter, and each armed Set increments it atomically. The Set that
 * reaches the count disarms and opens the handle, while a Set made when not armed opens it at
 * once.
 */
using System;
using System.Threading;

namespace VideoTimeline.ThreadSafeCollections
{
    public class ConvergeWait : EventWaitHandle
    {
        private Int32 _currentWaitingCount = 0;
        private Int32 _totalThreadsToWaitOn = 1;
        private bool _isReset = false;

        public ConvergeWait(Int32 numberOfThreads) : base(false, EventResetMode.ManualReset)
        {
            if (numberOfThreads < 1)
            {
                throw new ArgumentOutOfRangeException("numberOfThreads", "number of threads must be greater than 0");
            }
            _totalThreadsToWaitOn = numberOfThreads;

        }

        public bool IsReset
        {
            get { return _isReset; }
        }

        /// <summary>
        /// Calling Reset again while armed is accepted only with the same count; a different count
        /// throws.
        /// </summary>
        public bool Reset(Int32 numberOfThreads)
        {
            if (_isReset)
            {
                if (numberOfThreads != _totalThreadsToWaitOn)
                {
                    throw new Exception("already in reset state, you may not call 'Reset' again.");
                }
            }

            _isReset = true;
            _totalThreadsToWaitOn = numberOfThreads;
            Interlocked.Exchange(ref _currentWaitingCount, 0);

            return base.Reset();
        }

        public new bool Reset()
        {
            return Reset(_totalThreadsToWaitOn);
        }

        /// <summary>
        /// For example, with a count of 3, the third armed Set opens the handle. Later Sets find it
        /// disarmed and take the immediate branch, which also sets the counter to the full count.
        /// </summary>
        public new void Set()
        {
            if (!_isReset)
            {
                base.Set();
                _isReset = false;
                Interlocked.Exchange(ref _currentWaitingCount, _totalThreadsToWaitOn);
            }
            else
            {
                Int32 currentWaitingCount = Interlocked.Increment(ref _currentWaitingCount);
                if (currentWaitingCount == _totalThreadsToWaitOn)
                {
                    _isReset = false;
                    base.Set();
                }
            }
        }
    }
}
