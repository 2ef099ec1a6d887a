/*
 * Manual-reset wait handle that opens only once a set number of Set calls have arrived since
 * Reset, releasing its waiters when that many participants have checked in. Reset arms it with a
 * count and closes the handle. While armed, each Set adds to a counter under a lock and signals
 * when the counter reaches the target. A Set while not armed signals at once.
 */
using System;
using System.Threading;

namespace SolleVik.Core.ThreadSafeCollections
{
	public class ConvergeWait: EventWaitHandle
	{
		private int _currentWaitingCount = 0;
		private int _totalThreadsToWaitOn = 1;
		private bool _isReset = false;
		private readonly object _sync = new object();
		
		public ConvergeWait(int numberOfThreads):base(false, EventResetMode.ManualReset)
		{
			// A count below 1 is rejected because the handle would never open.
			if( numberOfThreads < 1 )
			{
				throw new ArgumentOutOfRangeException("numberOfThreads", "number of threads must be greater than 0");
			}
			_totalThreadsToWaitOn = numberOfThreads;
		}

		public bool IsReset
		{
			get { return _isReset; }
		}

		public bool Reset(int numberOfThreads)
		{
			// Calling Reset again while armed is allowed only with the same count; a different
			// count throws.
			if(_isReset)
			{
				if( numberOfThreads != _totalThreadsToWaitOn )
				{
					throw new Exception("already in reset state, you may not call 'Reset' again.");
				}
			}

			lock(_sync)
			{
				_isReset = true;
				_totalThreadsToWaitOn = numberOfThreads;
				Interlocked.Exchange(ref _currentWaitingCount, 0);
				return base.Reset();
			}
		}

		public bool Reset()
		{
			return Reset(_totalThreadsToWaitOn);
		}

		/// <summary>
		/// Notification that a new thread has entered the WaitOne code
		/// </summary>
		public new void Set()
		{
			lock(_sync)
			{
				if(!_isReset)
				{
					base.Set();
					_isReset = false;
					// An unarmed Set fills the counter to the target, so the handle counts as
					// fully converged.
					Interlocked.Exchange(ref _currentWaitingCount, _totalThreadsToWaitOn);
				}
				else
				{
					int curWaiting = Interlocked.Increment(ref _currentWaitingCount);
					// E.g. after Reset(3), the third Set opens the handle and disarms it, so any
					// further Set takes the unarmed branch.
					if( curWaiting == _totalThreadsToWaitOn)
					{
						base.Set();
						_isReset = false;
					}
				}
			}
		}
	}
}
