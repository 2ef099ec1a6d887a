/*
 * Disposable, non-generic enumerator over shape storage records, with its own transaction begin,
 * rollback and commit.
 */
using System;
using System.Collections.Generic;

namespace SolleVik.Core
{
    public interface IShapeStorageEnumerator : IDisposable, System.Collections.IEnumerator
    {
        void BeginTransaction();

		void RollbackTransaction();
		
		void CommitTransaction();
		
	}
}
