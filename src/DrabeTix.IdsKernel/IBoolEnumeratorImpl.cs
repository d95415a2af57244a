/*
 * Wraps a native bool-vector iterator as an IEnumerator; Dispose() runs Dispose(true), which hands
 * the current native iterator to Module1.delete and clears it, then suppresses finalization.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel {
    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    internal partial class IBoolEnumeratorImpl : IEnumerator, IDisposable {
        protected unsafe idskernel.BoolVector* m_pList;

        protected unsafe UnmanagedBoolIterator* m_Current;

        private unsafe void ReleaseCurrent() {
            UnmanagedBoolIterator* current = this.m_Current;
            // Clearing the pointer after delete means a second Dispose finds null and passes
            // nothing on again.
            if (current != null) {
                Module1.delete(current, 4u);
                this.m_Current = null;
            }
            // Keeps this object reachable until the pointer work above is done.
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
