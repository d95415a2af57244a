/*
 * Opaque 64-byte native struct in ATL; its size comes from the layout attribute, not the long
 * field.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    [NativeCppClass]
    internal struct _ATL_OBJMAP_ENTRY110
    {
        private long data;
    }
}
