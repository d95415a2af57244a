/*
 * Opaque 56-byte native struct holding a nested 40-byte CAssoc struct type; both expose only their
 * declared sizes, not their fields.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
internal struct NativeBlock56
{
    private long data;

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct CAssoc
    {
        private long data;
    }
}
