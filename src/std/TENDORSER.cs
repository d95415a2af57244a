/*
 * Opaque 16-byte int-based native struct, guarded by UnsafeValueType against buffer overruns.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct TENDORSER
{
    private int data;
}
