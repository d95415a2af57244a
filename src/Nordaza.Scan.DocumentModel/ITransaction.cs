using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
  /// <summary>
  /// Part of IPersistentStock, so COM clients lock and unlock through the stock object itself.
  /// </summary>
  [ ComVisible( true ) ]
  [ Guid( "390782c8-6ba2-4e17-8f3b-49c5eee8eb4f" ) ]
  public interface ITransaction
  {
    /// <summary>
    /// An exception will be thrown if there is a write lock
    /// </summary>
    void ReadLock( );

    /// <summary>
    /// Unlock read access to really close the transaction, this will enable the write lock
    /// </summary>
    void ReadUnlock( );

    /// <summary>
    /// Check for read locks
    /// </summary>
    void WriteLock( );

    /// <summary>
    /// Unlock write lock
    /// </summary>
    bool WriteUnlock( );

    /// <summary>
    /// Unlike the other members, this one is not documented in the file.
    /// </summary>
    void MarkForRollback( );

    void CheckReadLock( );

    void CheckWriteLock( );
    /// <summary>
    /// TryReadLock takes a timeout in milliseconds and returns bool. ReadLock, by contrast, is
    /// documented to throw.
    /// </summary>
    bool TryReadLock( int milliseconds );
  }
}
