/*
 * Opaque 120-byte native struct in std, reserved by size with a single long placeholder field.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [NativeCppClass]
    internal struct StdBlock120
    {
        private long data;
    }
}
