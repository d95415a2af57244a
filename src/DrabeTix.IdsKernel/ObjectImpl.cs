/*
 * Wraps a native object pointer as an IObject, treating a non-null pointer as valid and exposing
 * the pointer itself as an integer handle.
 */
namespace DrabeTix.IdsKernel
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal partial class ObjectImpl : IObject, System.IDisposable
    {
        public unsafe idskernel.Object* m_pObject;

        public unsafe ObjectImpl()
        {
            Module1.cwh(Module1.cwg());
            System.GC.KeepAlive(this);
        }

        public virtual unsafe bool IsValid
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return (nint)m_pObject != 0;
            }
        }

        public virtual unsafe int GetHandle()
        {
            // A null pointer gives 0; in a 64-bit process the upper half of the address is
            // dropped.
            return (int)m_pObject;
        }

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // Native cleanup runs only on an explicit Dispose, since Dispose(false) does
                // nothing.
                eyx();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
