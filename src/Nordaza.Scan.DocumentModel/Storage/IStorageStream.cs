/*
 * Declares the clear, commit and revert operations a disposable storage stream offers.
 */
using System;

namespace Nordaza.Scan.Storage  
{
	public interface IStorageStream : IDisposable
	{
		void Clear();
		void Commit();
		void Revert();
	}
}
