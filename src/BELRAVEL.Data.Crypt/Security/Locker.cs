/*
 * Wraps a native LockerEntry pointer, exposes the object it holds through a property that first
 * checks the caller's assembly token, and releases the entry on explicit disposal.
 */
using System;
using System.Security.Cryptography;
using System.Reflection;

namespace BELRAVEL.Security
{
	public unsafe partial class Locker<T> : IDisposable
	{
		public T LockedObject
		{
			get
			{
				TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "LockedObject");
				T val1 = (T) Module1.hp((ay*) m_pEntry);
				// Keeps this instance reachable until the read through the native pointer has
				// finished.
				GC.KeepAlive(this);
				return val1;
			}
		}

		private void ReleaseEntry()
		{
			LockerEntry* pEntry = m_pEntry;
			if (pEntry != null)
			{
				Module1.hr((ay*) pEntry);
				Module1.delete(pEntry, 4);
				// Nulling the pointer makes any later release skip the block, so the entry is
				// never freed twice.
				m_pEntry = null;
			}
			GC.KeepAlive(this);
		}

		private LockerEntry* m_pEntry;

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.ReleaseEntry();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
