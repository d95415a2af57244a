/*
 * Opaque 12-byte int-based native struct, guarded by UnsafeValueType against buffer overruns.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 12)]
[UnsafeValueType]
[NativeCppClass]
internal struct _SAttrKeyArray
{
    private int data;
}
