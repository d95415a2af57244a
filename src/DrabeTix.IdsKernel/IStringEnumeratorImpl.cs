/*
 * Wraps a native string-vector iterator as an IEnumerator; Dispose() calls Dispose(true), which
 * passes the current native iterator to Module1.delete, resets the pointer, and then suppresses
 * finalization.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel {
    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    internal partial class IStringEnumeratorImpl : IEnumerator, IDisposable {
        protected unsafe idskernel.StringVector* m_pList;

        protected unsafe UnmanagedStringIterator* m_Current;

        private unsafe void ReleaseCurrent() {
            UnmanagedStringIterator* current = this.m_Current;
            // Because the pointer is set to null after delete, repeated Dispose calls hand the
            // iterator over at most once.
            if (current != null) {
                Module1.delete(current, 4u);
                this.m_Current = null;
            }
            // Holds this object reachable until the native pointer has been handled.
            GC.KeepAlive(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                this.ReleaseCurrent();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
