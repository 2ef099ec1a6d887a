/*
 * Wraps ReaderWriterLockAlt in static acquire and release helpers, plus disposable guards that
 * acquire in the constructor and release in Dispose. The guards are meant for using blocks, so the
 * release always runs when the block ends.
 */
using System;

namespace SolleVik.Core.ThreadSafeCollections
{
  public static class Locks
  {
    public static void GetReadLock(ReaderWriterLockAlt locks)
    {
      locks.EnterReadLock();
    }

    public static void GetWriteLock(ReaderWriterLockAlt locks)
    {
      locks.EnterWriteLock();
    }

    public static void ReleaseReadLock(ReaderWriterLockAlt locks)
    {
      locks.ExitReadLock();
    }

    public static void ReleaseWriteLock(ReaderWriterLockAlt locks)
    {
      locks.ExitWriteLock();
    }

    /// <summary>
    /// Exits the write lock first and then the read lock, so it calls one exit on each side of the
    /// lock.
    /// </summary>
    public static void ReleaseLock(ReaderWriterLockAlt locks)
    {
      ReleaseWriteLock(locks);
      ReleaseReadLock(locks);
    }

    public static ReaderWriterLockAlt GetLockInstance()
    {
      return new ReaderWriterLockAlt();
    }
  }

  public abstract class BaseLock : IDisposable
  {
    protected ReaderWriterLockAlt pLocks;

    /// <summary>
    /// Each guard acquires once, at construction, and each Dispose call performs one release.
    /// </summary>
    public abstract void Dispose();

    public BaseLock(ReaderWriterLockAlt locks)
    {
      this.pLocks = locks;
    }
  }

  public class ReadLock : BaseLock
  {
    public ReadLock(ReaderWriterLockAlt locks) : base(locks)
    {
      // The read lock is taken during construction, so holding the object means holding the lock.
      Locks.GetReadLock(pLocks);
    }

    public override void Dispose()
    {
      Locks.ReleaseReadLock(this.pLocks);
    }
  }

  public class WriteLock : BaseLock
  {
    public WriteLock(ReaderWriterLockAlt locks)
      : base(locks)
    {
      // Blocks in the constructor until the write lock is obtained.
      Locks.GetWriteLock(pLocks);
    }

    public override void Dispose()
    {
      Locks.ReleaseWriteLock(this.pLocks);
    }
  }
}
