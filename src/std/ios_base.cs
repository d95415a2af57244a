/*
 * Opaque 72-byte native struct in std, reserved by size with a single long placeholder field.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 72)]
    [NativeCppClass]
    internal struct ios_base
    {
        private long data;
    }
}
