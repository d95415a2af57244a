/*
 * Opaque 96-byte native struct in ATL; its contents stay hidden behind one private long and the
 * declared size.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    [NativeCppClass]
    internal struct CAtlBaseModule
    {
        private long data;
    }
}
