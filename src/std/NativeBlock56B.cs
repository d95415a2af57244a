/*
 * Opaque 56-byte native struct with its own nested 32-byte CAssoc type, distinct from the 40-byte
 * CAssoc in NativeBlock56.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
internal struct NativeBlock56B
{
    private long data;

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct CAssoc
    {
        private long data;
    }
}
