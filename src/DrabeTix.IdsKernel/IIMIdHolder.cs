/*
 * Holds one shared native IIMId pointer behind a lazily created singleton, hands the raw pointer
 * out through GetId and frees it on Dispose. Callers should not use a pointer from GetId after
 * disposal, because the native object is released then.
 */
namespace DrabeTix.IdsKernel
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class IIMIdHolder : System.IDisposable
    {
        private static IIMIdHolder m_pSingleton = null;

        protected unsafe idskernel.IIMId* m_pIIMId;

        private unsafe void DeleteId()
        {
            idskernel.IIMId* pId = m_pIIMId;

            if (pId != null)
            {
                // The field is cleared before the native delete, so a second Dispose finds null
                // and frees nothing.
                m_pIIMId = null;
                Module1.delete((void*)pId, 4U);
            }

            // Keeps this object reachable until the native delete has returned.
            System.GC.KeepAlive(this);
        }

        public static IIMIdHolder Instance()
        {
            if (m_pSingleton == null)
            {
                m_pSingleton = new IIMIdHolder();
            }

            return m_pSingleton;
        }

        public unsafe idskernel.IIMId* GetId()
        {
            return m_pIIMId;
        }

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DeleteId();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
