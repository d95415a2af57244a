/*
 * Opaque 19-byte native block; UnsafeValueType asks the runtime to guard it against buffer
 * overruns like a fixed buffer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

[StructLayout(LayoutKind.Sequential, Size = 19)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock19
{
    private long data;
}
